/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT305.008 and an angular frequency display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAngularFrequency : DPTFloat32
    {
        public DPTValueAngularFrequency() : base("DPT305.008", "DPT305.008 Angular Frequency (rad/s)")
        {
            // nothing to do
        }
    }
}
