/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT305.001 and a magnetic flux density name
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagneticFluxDensity : DPTFloat32
    {
        public DPTValueMagneticFluxDensity() : base("DPT305.001", "DPT305.001 Magnetic Flux Density (T)")
        {
            // nothing to do
        }
    }
}
