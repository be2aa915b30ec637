/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT305.005, a lux name and
 * ValueLimit(0x0, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLux : DPTFloat16
    {
        public DPTValueLux() : base("DPT305.005", "DPT305.005 Lux (lx)", new ValueLimit(0x0, 16))
        {
            // nothing to do
        }
    }
}
