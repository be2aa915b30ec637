/*
 * Presents a DPTV16B8Type as a room temperature demand: TempRoomDem is stored in power, and four
 * flags occupy bits 0 to 3 of b8. Telegram handling adds a check on those flags after the base
 * checks pass.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempRoomDemAbsType : DPTV16B8Type
    {
        /// <summary>
        /// Forwards straight to the inherited power field and has no storage of its own.
        /// </summary>
        public float TempRoomDem
        {
            get => power;
            set => power = value;
        }

        public bool DemValid
        {
            // Each flag reads one bit of b8 with BitBoolValue and writes it back through
            // BoolToBit, using bit indices 0, 1, 2 and 3 in that order.
            get => b8.BitBoolValue(0);
            set => b8 = b8.BoolToBit(0, value);
        }

        public bool AbsLoadPriority
        {
            get => b8.BitBoolValue(1);
            set => b8 = b8.BoolToBit(1, value);
        }

        public bool ShiftLoadPriority
        {
            get => b8.BitBoolValue(2);
            set => b8 = b8.BoolToBit(2, value);
        }

        public bool EmergDem
        {
            get => b8.BitBoolValue(3);
            set => b8 = b8.BoolToBit(3, value);
        }
    }

    public class DPTTempRoomDemAbs : DPTV16B8<DPTTempRoomDemAbsType>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTTempRoomDemAbs>();

        public DPTTempRoomDemAbs() : base("Temperature (Comfort) °C", "Temperature (Comfort) DPT_Value_Temp_Room_Dem",
            0.02f, new ValueLimit(-671088.64f, 671088.64f))
        {
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var retVal = false;
            // The flag check runs only when the base accepts the payload, so a failure in either
            // step returns false.
            if (!base.HandleTelegram(payload))
                return retVal;

            // The fourth byte holds the four flags in bits 0 to 3; a higher bit makes the call
            // return false.
            if (payload[3] > 0x0F)
            {
                Log.Warn("RoomDem has wrong value {0}", payload[3]);
                return retVal;
            }

            retVal = true;
            return retVal;
        }
    }
}
