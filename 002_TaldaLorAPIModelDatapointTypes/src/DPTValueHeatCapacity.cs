/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT303.022 and a heat
 * capacity name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueHeatCapacity : DPTFloat32
    {
        public DPTValueHeatCapacity() : base("DPT303.022", "DPT303.022 Heat Capacity (J/K)")
        {
            // nothing to do
        }
    }
}
