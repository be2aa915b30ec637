/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT291.007 and an
 * angular acceleration name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAccelerationAngular : DPTFloat32
    {
        public DPTValueAccelerationAngular() : base("DPT291.007", "DPT291.007 AccelerationAngular (rad/s²)")
        {
            // nothing to do
        }
    }
}
