/*
 * Declares a one-bit enumerated datapoint whose value starts as DPTStepValues.Decrease; encoding
 * and decoding are not overridden here and come from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Step
    /// 1 Bit, a decrease or increase step
    /// </summary>
    public class DPTStep : EnumeratedDPT<DPTStepValues>
    {
        private const int NumberOfBytes = 1;

        public DPTStep() : base()
        {
            ID = "PLACEHOLDER_ID";
            Name = "PLACEHOLDER_NAME";
            DataLengthInBits = 1;

            Value = DPTStepValues.Decrease;
        }
    }
}
