/*
 * Enumerated datapoint type over DPTStartSynchronizationValuse with identifier 1.103. Its
 * constructor declares a 5-bit data length and defaults to SingleClose.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // VALUE:START_SYNCGO|STOPHOLD|STEPUP_STEPDOWN|UPDOWN|OPENCLOSE
    // 1.103
    public class DPTStartSynchronization : EnumeratedDPT<DPTStartSynchronizationValuse>
    {
        private const int dataLength = 8;



        public DPTStartSynchronization()
        {
            ID = "1.103";
            Name = "DPT_StartSync";
            DataLengthInBits = 5;

            Value = DPTStartSynchronizationValuse.SingleClose;
        }
    }
}
