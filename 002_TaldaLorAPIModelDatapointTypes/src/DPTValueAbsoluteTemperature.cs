/*
 * Declares a DPTFloat32 datapoint type whose constructor passes ID DPT289.010 and a Kelvin
 * temperature name to its base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAbsoluteTemperature : DPTFloat32
    {
        public DPTValueAbsoluteTemperature() : base("DPT289.010", "DPT289.010 Temperature (K)")
        {
            // nothing to do
        }
    }
}
