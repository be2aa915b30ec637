/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.013 and a
 * luminous flux name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLuminousFlux : DPTFloat32
    {
        public DPTValueLuminousFlux() : base("DPT305.013", "DPT305.013 Luminous flux (lm)")
        {
            // nothing to do
        }
    }
}
