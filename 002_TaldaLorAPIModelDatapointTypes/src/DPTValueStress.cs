/*
 * Declares a DPTFloat32 datapoint type passing ID DPT305.002 and a stress name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueStress : DPTFloat32
    {
        public DPTValueStress() : base("DPT305.002", "DPT305.002 Stress (Pa)")
        {
            // nothing to do
        }
    }
}
