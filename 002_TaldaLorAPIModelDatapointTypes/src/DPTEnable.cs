/*
 * Declares DPT 3.007, DPT_Enable, as a one-bit enumerated datapoint over DPTEnableValues,
 * initialised to the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTEnable : EnumeratedDPT<DPTEnableValues>
    {
        private const int DATA_LENGTH = 1;

        public DPTEnable()
        {
            ID = "3.007";
            Name = "DPT_Enable";
            DataLengthInBits = 1;
            Value = (DPTEnableValues)0x00;
        }
    }
}
