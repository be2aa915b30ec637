/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT310.005 and a thermal capacity display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueThermalCapacity : DPTFloat32
    {
        public DPTValueThermalCapacity() : base("DPT310.005", "DPT310.005 Thermal capacity (J/K)")
        {
            // nothing to do
        }
    }
}
