/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT305.004 and a magnetic field strength
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagneticFieldStrength : DPTFloat32
    {
        public DPTValueMagneticFieldStrength() : base("DPT305.004", "DPT305.004 Magnetic Field Strength (A/m)")
        {
            // nothing to do
        }
    }
}
