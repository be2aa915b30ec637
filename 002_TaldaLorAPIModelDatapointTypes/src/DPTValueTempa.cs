/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT307.001, a temperature-per-hour name
 * and ValueLimit(0xF, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTempa : DPTFloat16
    {
        public DPTValueTempa() : base("DPT307.001", "DPT307.001 Temperature Delta (°C/h)", new ValueLimit(0xF, 16))
        {
            // nothing to do
        }
    }
}
