/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT307.006 and a degree
 * angle name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAngleDeg : DPTFloat32
    {
        public DPTValueAngleDeg() : base("DPT307.006", "DPT307.006 AngleDeg (deg)")
        {
            // nothing to do
        }
    }
}
