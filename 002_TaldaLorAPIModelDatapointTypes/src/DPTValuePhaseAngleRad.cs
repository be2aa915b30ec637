/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.007 and a radian
 * phase angle name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePhaseAngleRad : DPTFloat32
    {
        public DPTValuePhaseAngleRad() : base("DPT305.007", "DPT305.007 Phase angle rad (rad)")
        {
            // nothing to do
        }
    }
}
