/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT304.007 and a
 * momentum name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMomentum : DPTFloat32
    {
        public DPTValueMomentum() : base("DPT304.007", "DPT304.007 Momentum (N·s)")
        {
            // nothing to do
        }
    }
}
