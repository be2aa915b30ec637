/*
 * Defines the enumerated datapoint type 1.014, named DPT_AlarmClass, eight bits wide, with
 * SimpleAlarm as the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 1.014
    /// </summary>
    public class DPTAlarmClassType : EnumeratedDPT<DPTAlarmClassTypeValues>
    {
        private const int DATALENGTH = 8;

        public DPTAlarmClassType()
        {
            ID = "1.014";
            Name = "DPT_AlarmClass";
            DataLengthInBits = 8;
            Value = DPTAlarmClassTypeValues.SimpleAlarm;
        }
    }
}
