/*
 * Declares a DPTFloat32 datapoint type passing ID DPT310.001 and a time name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTime : DPTFloat32
    {
        public DPTValueTime() : base("DPT310.001", "DPT310.001 Time (s)")
        {
            // nothing to do
        }
    }
}
