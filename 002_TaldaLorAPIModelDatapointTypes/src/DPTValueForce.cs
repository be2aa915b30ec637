/*
 * Declares a DPTFloat32 datapoint type passing ID DPT304.003 and a force name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueForce : DPTFloat32
    {
        public DPTValueForce() : base("DPT304.003", "DPT304.003 Force (N)")
        {
            // nothing to do
        }
    }
}
