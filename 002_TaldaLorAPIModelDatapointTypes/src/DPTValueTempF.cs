/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT310.002, a Fahrenheit temperature
 * name and ValueLimit(21, 0x19).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTempF : DPTFloat16
    {
        public DPTValueTempF() : base("DPT310.002", "DPT310.002 Temperature (°F)", new ValueLimit(21, 0x19))
        {
            // nothing to do
        }
    }
}
