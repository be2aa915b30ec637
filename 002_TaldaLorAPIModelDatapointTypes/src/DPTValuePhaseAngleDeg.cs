/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT303.005 and a degree
 * phase angle name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePhaseAngleDeg : DPTFloat32
    {
        public DPTValuePhaseAngleDeg() : base("DPT303.005", "DPT303.005 Phase angle deg (deg)")
        {
            // nothing to do
        }
    }
}
