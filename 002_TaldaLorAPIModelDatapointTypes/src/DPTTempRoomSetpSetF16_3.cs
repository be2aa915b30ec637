/*
 * Gives the three generic values of DPTF16F16F16Type the names of comfort, standby and eco
 * setpoints. It configures the base with limits from -671088.64 to 670433 and leaves all encoding
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempRoomSetpSetF16_3Type : DPTF16F16F16Type
    {
        /// <summary>
        /// Reads and writes Value1 directly, so both names always show the same stored value.
        /// </summary>
        public double TempSetpComf
        {
            get => Value1;
            set => Value1 = value;
        }

        public double TempSetpStdby
        {
            get => Value2;
            set => Value2 = value;
        }

        public double TempSetpEco
        {
            get => Value3;
            set => Value3 = value;
        }
    }

    public class DPTTempRoomSetpSetF16_3 : DPTF16F16F16<DPTTempRoomSetpSetF16_3Type>
    {
        public DPTTempRoomSetpSetF16_3() : base("Temperature (Absolute) °C",
            "Temperature (Absolute) DPT_Value_Temp_Room_Setp_Set F16_3",
            new ValueLimit(-671088.64f, 670433f))
        {
        }
    }
}
