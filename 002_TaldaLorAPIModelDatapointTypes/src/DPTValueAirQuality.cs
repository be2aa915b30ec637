/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT301.003, an air quality name and
 * ValueLimit(0x0, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAirQuality : DPTFloat16
    {
        public DPTValueAirQuality() : base("DPT301.003", "DPT301.003 Air Quality (ppm)", new ValueLimit(0x0, 16))
        {
            // nothing to do
        }
    }
}
