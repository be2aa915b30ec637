/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.001 and a solid
 * angle name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueSolidAngle : DPTFloat32
    {
        public DPTValueSolidAngle() : base("DPT302.001", "DPT302.001 Solid angle (sr)")
        {
            // nothing to do
        }
    }
}
