/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT301.004 and an electric flux density name
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricFluxDensity : DPTFloat32
    {
        public DPTValueElectricFluxDensity() : base("DPT301.004", "DPT301.004 Electric flux density (C/m²)")
        {
            // nothing to do
        }
    }
}
