/*
 * Defines the enumerated datapoint type 2.1, named DPT_Alarm_Control, two bits wide, with
 * NoControl_0 as the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 2.1
    /// </summary>
    public class DPTAlarmControl : EnumeratedDPT<DPTAlarmControlValues>
    {
        private const int DATALENGTH = 2;

        public DPTAlarmControl()
        {
            ID = "2.1";
            Name = "DPT_Alarm_Control";
            DataLengthInBits = 2;
            Value = DPTAlarmControlValues.NoControl_0;
        }

    }

}
