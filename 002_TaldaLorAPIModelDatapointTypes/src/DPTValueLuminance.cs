/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.010 and a
 * luminance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLuminance : DPTFloat32
    {
        public DPTValueLuminance() : base("DPT305.010", "DPT305.010 Luminance (cd/m²)")
        {
            // nothing to do
        }
    }
}
