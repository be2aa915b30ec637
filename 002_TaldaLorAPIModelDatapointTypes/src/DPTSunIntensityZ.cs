using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Sun intensity with zone (DPT205)
    /// 2 byte value (16 Bit) with zone, Unit lux
    /// </summary>
    public class DPTSunIntensityZ : DPTU16Z8
    {
        /// <summary>
        /// The parameterless constructor delegates to the read-datapoint variant.
        /// </summary>
        private DPTSunIntensityZ() : this(true)
        {
        }

        /// <summary>
        /// The limit of 0..65535 lux covers the full unsigned 16-bit value range.
        /// </summary>
        public DPTSunIntensityZ(bool isReadDatapoint = true) : base("205.600", "DPT_SunIntensZ_Lux", 1, new ValueLimit(0, 65535), isReadDatapoint)
        {
        }
    }
}
