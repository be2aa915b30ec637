/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.014 and a light
 * quantity name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLightQuantity : DPTFloat32
    {
        public DPTValueLightQuantity() : base("DPT305.014", "DPT305.014 Light Quantity (lm·s)")
        {
            // nothing to do
        }
    }
}
