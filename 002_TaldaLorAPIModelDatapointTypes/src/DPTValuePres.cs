/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT303.004, a pressure name and
 * ValueLimit(0x0, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePres : DPTFloat16
    {
        public DPTValuePres() : base("DPT303.004", "DPT303.004 Pressure (Pa)", new ValueLimit(0x0, 16))
        {
            // nothing to do
        }
    }
}
