/*
 * Declares a DPTFloat32 datapoint type, handing ID DPT296.007 and its acceleration display name to
 * the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAcceleration : DPTFloat32
    {
        public DPTValueAcceleration() : base("DPT296.007", "DPT296.007 Acceleration (m/s²)")
        {
            // nothing to do
        }
    }
}
