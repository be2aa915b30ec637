/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT310.004 and a thermoelectric power
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueThermoelectricPower : DPTFloat32
    {
        public DPTValueThermoelectricPower() : base("DPT310.004", "DPT310.004 Thermoelectric power (V/K)")
        {
            // nothing to do
        }
    }
}
