/*
 * Declares DPT 3.012, DPT_EnableControl, as a two-bit enumerated datapoint over
 * DPTEnableControlValues, initialised to the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTEnableControl : EnumeratedDPT<DPTEnableControlValues>
    {
        private const int DATA_LENGTH = 2;

        public DPTEnableControl()
        {
            ID = "3.012";
            Name = "DPT_EnableControl";
            DataLengthInBits = DATA_LENGTH;
            Value = (DPTEnableControlValues)0x00;
        }
    }
}
