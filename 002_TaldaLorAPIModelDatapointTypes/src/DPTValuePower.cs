/*
 * Declares a DPTFloat32 datapoint type passing ID DPT304.012 and a power name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePower : DPTFloat32
    {
        public DPTValuePower() : base("DPT304.012", "DPT304.012 Power (W)")
        {
            // nothing to do
        }
    }
}
