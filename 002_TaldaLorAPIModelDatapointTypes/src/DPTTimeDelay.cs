/*
 * Enumerated datapoint over DPTTimeDelayValues, eight bits wide, that starts holding NotActive; it
 * overrides nothing from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimeDelay : EnumeratedDPT<DPTTimeDelayValues>
    {
        private const int DataLengthOfTimeDelay = 8;

        public DPTTimeDelay()
        {
            ID = "9-009";
            Name = "時間訂遅延";
            DataLengthInBits = DataLengthOfTimeDelay;
            Value = (object)DPTTimeDelayValues.NotActive;
        }
    }
}
