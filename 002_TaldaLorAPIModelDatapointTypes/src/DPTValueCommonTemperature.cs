/*
 * Declares a DPTFloat32 datapoint type whose constructor hands ID DPT288.011 and a Celsius
 * temperature name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueCommonTemperature : DPTFloat32
    {
        public DPTValueCommonTemperature() : base("DPT288.011", "DPT288.011 Common Temperature (°C)")
        {
            // nothing to do
        }
    }
}
