/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT306.004 and a magnetomotive force display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagnetomotiveForce : DPTFloat32
    {
        public DPTValueMagnetomotiveForce() : base("DPT306.004", "DPT306.004 Magnetomotive Force (A)")
        {
            // nothing to do
        }
    }
}
