/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.008 and an
 * impedance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueImpedance : DPTFloat32
    {
        public DPTValueImpedance() : base("DPT302.008", "DPT302.008 Impedance (Ω)")
        {
            // nothing to do
        }
    }
}
