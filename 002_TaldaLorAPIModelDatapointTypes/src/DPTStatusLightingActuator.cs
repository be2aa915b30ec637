using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{

    public class DPTStatusLightingActuatorType : DPTU8B8Type
    {
        public float ActualValue
        {
            // ByteVal * 100 is computed in integers before it becomes a float, so the result is
            // truncated to whole percents. For example, a raw value of 128 gives 12800 / 255 = 50.
            get { return ByteVal * 100 / 255; }
            // The float is multiplied first and the cast then truncates. For example, 50 gives
            // 127.5, stored as 127, which reads back as 49.
            set { ByteVal = (byte)(value * 255 / 100); }
        }

        /// <summary>
        /// BoolToBit returns the updated byte and does not change StatusCommandVal in place, so each setter
        /// assigns the result back. Bits 0 to 7 map in order to the eight flags below.
        /// </summary>
        public bool ValidActualValue { get => StatusCommandVal.BitBoolValue(0); set => StatusCommandVal = StatusCommandVal.BoolToBit(0, value); }
        public bool Locked { get => StatusCommandVal.BitBoolValue(1); set => StatusCommandVal = StatusCommandVal.BoolToBit(1, value); }
        public bool Forced { get => StatusCommandVal.BitBoolValue(2); set => StatusCommandVal = StatusCommandVal.BoolToBit(2, value); }
        public bool NightModeActive { get => StatusCommandVal.BitBoolValue(3); set => StatusCommandVal = StatusCommandVal.BoolToBit(3, value); }
        public bool StaircaseLightingFunction { get => StatusCommandVal.BitBoolValue(4); set => StatusCommandVal = StatusCommandVal.BoolToBit(4, value); }
        public bool Dimming { get => StatusCommandVal.BitBoolValue(5); set => StatusCommandVal = StatusCommandVal.BoolToBit(5, value); }
        public bool LocalOverride { get => StatusCommandVal.BitBoolValue(6); set => StatusCommandVal = StatusCommandVal.BoolToBit(6, value); }
        public bool Failure { get => StatusCommandVal.BitBoolValue(7); set => StatusCommandVal = StatusCommandVal.BoolToBit(7, value); }
    }

    public class DPTStatusLightingActuator : DPTU8B8<DPTStatusLightingActuatorType>
    {
        public DPTStatusLightingActuator() : base("0-100%", "", new ValueLimit(0, 3))
        { }
    }

}
