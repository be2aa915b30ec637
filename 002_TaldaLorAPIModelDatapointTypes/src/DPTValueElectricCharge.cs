/*
 * Declares a DPTFloat32 datapoint type whose constructor hands ID DPT298.004 and an electric
 * charge name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricCharge : DPTFloat32
    {
        public DPTValueElectricCharge() : base("DPT298.004", "DPT298.004 Electric Charge (Coulomb)")
        {
            // nothing to do
        }
    }
}
