/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.002 and a
 * magnetic flux name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagneticFlux : DPTFloat32
    {
        public DPTValueMagneticFlux() : base("DPT305.002", "DPT305.002 Magnetic Flux (Wb)")
        {
            // nothing to do
        }
    }
}
