/*
 * Declares a DPTFloat32 datapoint type passing ID DPT304.001 and an amplitude name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAmplitude : DPTFloat32
    {
        public DPTValueAmplitude() : base("DPT304.001", "DPT304.001 Amplitude")
        {
            // nothing to do
        }
    }
}
