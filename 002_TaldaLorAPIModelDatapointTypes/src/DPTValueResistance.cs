/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.007 and a
 * resistance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueResistance : DPTFloat32
    {
        public DPTValueResistance() : base("DPT302.007", "DPT302.007 Resistance (Ω)")
        {
            // nothing to do
        }
    }
}
