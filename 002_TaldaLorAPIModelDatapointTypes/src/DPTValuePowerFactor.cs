/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT303.003 and a power
 * factor name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePowerFactor : DPTFloat32
    {
        public DPTValuePowerFactor() : base("DPT303.003", "DPT303.003 Power Factor (cos Φ)")
        {
            // nothing to do
        }
    }
}
