/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT308.002 and a temperature difference
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTemperatureDifference : DPTFloat32
    {
        public DPTValueTemperatureDifference() : base("DPT308.002", "DPT308.002 Temperature Difference (K)")
        {
            // nothing to do
        }
    }
}
