/*
 * Declares a DPTFloat32 datapoint type passing ID DPT302.011 and a length name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLength : DPTFloat32
    {
        public DPTValueLength() : base("DPT302.011", "DPT302.011 Length (m)")
        {
            // nothing to do
        }
    }
}
