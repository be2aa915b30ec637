/*
 * Enumerated one-bit datapoint type over DPTStateValues with identifier 1.11, defaulting to the
 * enum member with value zero.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // 1.11
    public class DPTState : EnumeratedDPT<DPTStateValues>
    {
        private const int dataLength = 1;

        public DPTState()
        {
            ID = "1.11";
            Name = "DPT_State";
            DataLengthInBits = 1;

            Value = (DPTStateValues)0;
        }
    }
}
