/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT303.001 and a mass
 * flux name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMassFlux : DPTFloat32
    {
        public DPTValueMassFlux() : base("DPT303.001", "DPT303.001 Mass Flux (kg/s)")
        {
            // nothing to do
        }
    }
}
