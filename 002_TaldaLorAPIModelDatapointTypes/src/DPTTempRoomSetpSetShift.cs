/*
 * Renames the three DPTV16V16V16Type values as comfort, standby and eco setpoint shifts. It
 * configures the base with a 0.02 resolution and limits from -2048 to 671088.64.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempRoomSetpSetShiftType : DPTV16V16V16Type
    {
        /// <summary>
        /// Maps onto DewpointTemp, and the standby and eco shifts map onto TempDierence and
        /// RelativeHumidity, so the inherited names and these names read the same stored values.
        /// </summary>
        public float TempSetpShiftComf
        {
            get => DewpointTemp;
            set => DewpointTemp = value;
        }

        public float TempSetpShiftStdby
        {
            get => TempDierence;
            set => TempDierence = value;
        }

        public float TempSetpShiftEco
        {
            get => RelativeHumidity;
            set => RelativeHumidity = value;
        }
    }

    public class DPTTempRoomSetpSetShift : DPTV16V16V16<DPTTempRoomSetpSetShiftType>
    {
        public DPTTempRoomSetpSetShift() : base("Temperature (Absolute) °C",
            "Temperature Difference (used for Setpoint Setting) DPT_Value_Tempd",
            0.02f, new ValueLimit(-2048f, 671088.64f))
        {
        }
    }
}
