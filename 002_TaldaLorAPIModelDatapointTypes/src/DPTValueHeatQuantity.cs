/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.026 and a heat
 * quantity name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueHeatQuantity : DPTFloat32
    {
        public DPTValueHeatQuantity() : base("DPT302.026", "DPT302.026 Heat Quantity (J)")
        {
            // nothing to do
        }
    }
}
