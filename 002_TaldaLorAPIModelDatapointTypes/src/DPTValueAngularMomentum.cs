/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT306.011 and an angular momentum display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAngularMomentum : DPTFloat32
    {
        public DPTValueAngularMomentum() : base("DPT306.011", "DPT306.011 Angular Momentum (J·s)")
        {
            // nothing to do
        }
    }
}
