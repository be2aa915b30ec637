/*
 * Enumerated datapoint over DPTTriggerValues with a one-bit data length, starting at Trigger_0; it
 * overrides nothing from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTrigger : EnumeratedDPT<DPTTriggerValues>
    {
        private const int DataLengthOfTrigger = 1;

        public DPTTrigger()
        {
            ID = "14-001";
            Name = "トリガー";
            DataLengthInBits = DataLengthOfTrigger;
            Value = (object)DPTTriggerValues.Trigger_0;
        }
    }
}
