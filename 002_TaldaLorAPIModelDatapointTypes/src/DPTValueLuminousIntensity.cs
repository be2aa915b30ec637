/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT305.009 and a luminous intensity display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueLuminousIntensity : DPTFloat32
    {
        public DPTValueLuminousIntensity() : base("DPT305.009", "DPT305.009 Luminous Intensity (cd)")
        {
            // nothing to do
        }
    }
}
