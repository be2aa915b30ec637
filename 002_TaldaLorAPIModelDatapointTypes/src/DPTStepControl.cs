/*
 * Declares the step code as a two-bit enumerated datapoint with ID 251.600, starting at
 * DPTStepControlValues.Increase, with all telegram handling inherited from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Stepcode (DPT251)
    /// </summary>
    public class DPTStepControl : EnumeratedDPT<DPTStepControlValues>
    {
        private const int NumberOfBytes = 2;

        public DPTStepControl() : base()
        {
            ID = "251.600";
            Name = "DPT_SC_StepCode";
            DataLengthInBits = 2;

            Value = DPTStepControlValues.Increase;
        }
    }
}
