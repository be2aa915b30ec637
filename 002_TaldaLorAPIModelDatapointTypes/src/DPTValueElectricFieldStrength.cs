/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT301.006 and an electric field strength
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricFieldStrength : DPTFloat32
    {
        public DPTValueElectricFieldStrength() : base("DPT301.006", "DPT301.006 Electric field strength (V/m)")
        {
            // nothing to do
        }
    }
}
