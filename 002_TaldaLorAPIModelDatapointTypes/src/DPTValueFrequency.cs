/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT304.004 and a
 * frequency name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueFrequency : DPTFloat32
    {
        public DPTValueFrequency() : base("DPT304.004", "DPT304.004 Frequency (Hz)")
        {
            // nothing to do
        }
    }
}
