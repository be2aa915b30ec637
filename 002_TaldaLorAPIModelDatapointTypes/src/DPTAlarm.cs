/*
 * Defines the enumerated datapoint type 1.5, named DPT_Alarm, a single bit wide, with NoAlarm as
 * the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 1.5
    /// </summary>
    public class DPTAlarm : EnumeratedDPT<DPTAlarmValues>
    {
        private const int DATALENGTH = 1;

        public DPTAlarm()
        {
            ID = "1.5";
            Name = "DPT_Alarm";
            DataLengthInBits = 1;
            Value = DPTAlarmValues.NoAlarm;
        }
    }
}
