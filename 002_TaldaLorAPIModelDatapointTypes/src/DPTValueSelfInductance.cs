/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.003 and a
 * self-inductance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueSelfInductance : DPTFloat32
    {
        public DPTValueSelfInductance() : base("DPT302.003", "DPT302.003 Self inductance (H)")
        {
            // nothing to do
        }
    }
}
