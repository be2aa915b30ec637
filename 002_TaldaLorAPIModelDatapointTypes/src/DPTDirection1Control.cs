/*
 * Declares DPT 2.013, DPT_Direction1Control, as a two-bit enumerated datapoint over
 * DPTDirection1ControlValues whose initial value is the enum's zero member.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDirection1Control : EnumeratedDPT<DPTDirection1ControlValues>
    {
        private const int DATA_LENGTH = 2;

        public DPTDirection1Control()
        {
            ID = "2.013";
            Name = "DPT_Direction1Control";
            DataLengthInBits = DATA_LENGTH;
            Value = (DPTDirection1ControlValues)0x00;
        }
    }
}
