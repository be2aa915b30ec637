/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT310.003 and a thermal conductivity
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueThermalConductivity : DPTFloat32
    {
        public DPTValueThermalConductivity() : base("DPT310.003", "DPT310.003 Thermal conductivity (W/mK)")
        {
            // nothing to do
        }
    }
}
