/*
 * Declares a DPTFloat32 datapoint type whose constructor hands ID DPT303.009 and an electric
 * potential difference name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricPotentialDifference : DPTFloat32
    {
        public DPTValueElectricPotentialDifference() : base("DPT303.009", "DPT303.009 Electric potential difference (V)")
        {
            // nothing to do
        }
    }
}
