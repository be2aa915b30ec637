/*
 * Declares a DPTFloat32 datapoint type passing ID DPT304.006 and an energy name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueEnergy : DPTFloat32
    {
        public DPTValueEnergy() : base("DPT304.006", "DPT304.006 Energy (J)")
        {
            // nothing to do
        }
    }
}
