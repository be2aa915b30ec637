/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.032 and an
 * electric flux name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuelectricFlux : DPTFloat32
    {
        public DPTValuelectricFlux() : base("DPT302.032", "DPT302.032 Electric Flux (C)")
        {
            // nothing to do
        }
    }
}
