/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT308.001, a Kelvin temperature delta
 * name and ValueLimit(0xF, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTempd : DPTFloat16
    {
        public DPTValueTempd() : base("DPT308.001", "DPT308.001 Temperature Delta (K)", new ValueLimit(0xF, 16))
        {
            // nothing to do
        }
    }
}
