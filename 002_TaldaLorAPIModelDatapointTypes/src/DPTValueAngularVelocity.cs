/*
 * Declares a DPTFloat32 datapoint type handing ID DPT305.006 and an angular velocity name to the
 * base constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAngularVelocity : DPTFloat32
    {
        public DPTValueAngularVelocity() : base("DPT305.006", "DPT305.006 AngleVelocity (rad/s)")
        {
            // nothing to do
        }
    }
}
