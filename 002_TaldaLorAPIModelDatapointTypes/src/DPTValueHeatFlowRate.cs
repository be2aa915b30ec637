/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT303.023 and a heat
 * flow rate name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueHeatFlowRate : DPTFloat32
    {
        public DPTValueHeatFlowRate() : base("DPT303.023", "DPT303.023 HeatFlowRate (W)")
        {
            // nothing to do
        }
    }
}
