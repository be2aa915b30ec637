using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{

    public class DPTStatusLightingActuatorType : DPTU8B8Type
    {
        public float ActualValue
        {
            // RawU8 * 100 is computed in integers before it becomes a float, so the result is
            // truncated to whole percents. For example, a raw value of 128 gives 12800 / 255 = 50.
            get { return RawU8 * 100 / 255; }
            // The float is multiplied first and the cast then truncates. For example, 50 gives
            // 127.5, stored as 127, which reads back as 49.
            set { RawU8 = (byte)(value * 255 / 100); }
        }

        /// <summary>
        /// BoolToBit returns the updated byte and does not change RawB8 in place, so each setter
        /// assigns the result back. Bits 0 to 7 map in order to the eight flags below.
        /// </summary>
        public bool ValidActualValue { get => RawB8.BitBoolValue(0); set => RawB8 = RawB8.BoolToBit(0, value); }
        public bool Locked { get => RawB8.BitBoolValue(1); set => RawB8 = RawB8.BoolToBit(1, value); }
        public bool Forced { get => RawB8.BitBoolValue(2); set => RawB8 = RawB8.BoolToBit(2, value); }
        public bool NightModeActive { get => RawB8.BitBoolValue(3); set => RawB8 = RawB8.BoolToBit(3, value); }
        public bool StaircaseLightingFunction { get => RawB8.BitBoolValue(4); set => RawB8 = RawB8.BoolToBit(4, value); }
        public bool Dimming { get => RawB8.BitBoolValue(5); set => RawB8 = RawB8.BoolToBit(5, value); }
        public bool LocalOverride { get => RawB8.BitBoolValue(6); set => RawB8 = RawB8.BoolToBit(6, value); }
        public bool Failure { get => RawB8.BitBoolValue(7); set => RawB8 = RawB8.BoolToBit(7, value); }
    }

    public class DPTStatusLightingActuator : DPTU8B8<DPTStatusLightingActuatorType>
    {
        public DPTStatusLightingActuator() : base("0-100%", "", new ValueLimit(0, 3))
        { }
    }

}
