/*
 * Declares a DPTFloat32 datapoint type passing ID DPT305.003 and a speed name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueSpeed : DPTFloat32
    {
        public DPTValueSpeed() : base("DPT305.003", "DPT305.003 Speed (m/s)")
        {
            // nothing to do
        }
    }
}
