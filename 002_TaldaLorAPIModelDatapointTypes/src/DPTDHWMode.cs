/*
 * Declares DPT 20.1020, DPT_DHWMode, as an eight-bit enumerated datapoint over DPTDHWModeValues
 * whose value starts as the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDHWMode : EnumeratedDPT<DPTDHWModeValues>
    {
        private const int DATA_LENGTH = 8;

        public DPTDHWMode()
        {
            ID = "20.1020";
            Name = "DPT_DHWMode";
            DataLengthInBits = DATA_LENGTH;
            Value = (DPTDHWModeValues)0x00;
        }
    }
}
