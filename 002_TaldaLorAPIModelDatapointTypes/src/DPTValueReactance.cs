/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.031 and a
 * reactance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueReactance : DPTFloat32
    {
        public DPTValueReactance() : base("DPT302.031", "DPT302.031 Reactance (Ω)")
        {
            // nothing to do
        }
    }
}
