/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT305.001 and a sound
 * intensity name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueSoundIntensity : DPTFloat32
    {
        public DPTValueSoundIntensity() : base("DPT305.001", "DPT305.001 Sound Intensity (W/m²)")
        {
            // nothing to do
        }
    }
}
