/*
 * Declares DPT 2.014, DPT_Direction2Control, as a two-bit enumerated datapoint over
 * DPTDirection2ControlValues whose initial value is the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDirection2Control : EnumeratedDPT<DPTDirection2ControlValues>
    {
        private const int DATA_LENGTH = 2;

        public DPTDirection2Control()
        {
            ID = "2.014";
            Name = "DPT_Direction2Control";
            DataLengthInBits = DATA_LENGTH;
            Value = (DPTDirection2ControlValues)0x00;
        }
    }
}
