/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.008 and a
 * surface tension name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueSurfaceTension : DPTFloat32
    {
        public DPTValueSurfaceTension() : base("DPT305.008", "DPT305.008 Surface Tension (N/m)")
        {
            // nothing to do
        }
    }
}
