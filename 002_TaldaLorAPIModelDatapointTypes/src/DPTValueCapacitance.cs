/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT292.006 and a
 * capacitance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueCapacitance : DPTFloat32
    {
        public DPTValueCapacitance() : base("DPT292.006", "DPT292.006 Capacitance (F)")
        {
            // nothing to do
        }
    }
}
