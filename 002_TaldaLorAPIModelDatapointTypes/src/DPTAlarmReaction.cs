/*
 * Defines the enumerated datapoint type 2.4, named DPT_AlarmReaction, two bits wide, with NoAlarm
 * as the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 2.4
    /// </summary>
    public class DPTAlarmReaction : EnumeratedDPT<DPTAlarmReactionValues>
    {
        private const int DATALENGTH = 2;


        public DPTAlarmReaction()
        {
            ID = "2.4";
            Name = "DPT_AlarmReaction";
            DataLengthInBits = 2;
            Value = DPTAlarmReactionValues.NoAlarm;
        }

    }


}
