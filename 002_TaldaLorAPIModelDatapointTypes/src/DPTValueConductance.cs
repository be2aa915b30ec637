/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT294.004 and a
 * conductance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueConductance : DPTFloat32
    {
        public DPTValueConductance() : base("DPT294.004", "DPT294.004 Conductance (S)")
        {
            // nothing to do
        }
    }
}
