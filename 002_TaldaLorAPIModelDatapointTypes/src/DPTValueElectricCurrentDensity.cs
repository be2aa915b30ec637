/*
 * Declares a DPTFloat32 datapoint type whose constructor hands ID DPT299.005 and an electric
 * current density name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricCurrentDensity : DPTFloat32
    {
        public DPTValueElectricCurrentDensity() : base("DPT299.005", "DPT299.005 Electric current density (A/m²)")
        {
            // nothing to do
        }
    }
}
