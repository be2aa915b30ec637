/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT302.004, a humidity display name and
 * ValueLimit(0x0, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueHumidity : DPTFloat16
    {
        public DPTValueHumidity() : base("DPT302.004", "DPT302.004 Humidity (%)", new ValueLimit(0x0, 16))
        {
            // nothing to do
        }
    }
}
