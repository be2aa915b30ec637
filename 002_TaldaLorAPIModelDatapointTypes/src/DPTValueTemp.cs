/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT309.001, a Celsius temperature name
 * and ValueLimit(16, 0x12).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTemp : DPTFloat16
    {
        public DPTValueTemp() : base("DPT309.001", "DPT306.007 Temperature (°C)", new ValueLimit(16, 0x12))
        {
            // nothing to do
        }
    }
}
