/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT295.005 and a
 * compressibility display name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueCompressibility : DPTFloat32
    {
        public DPTValueCompressibility() : base("DPT295.005", "DPT295.005 Compressibility (1/Pa)")
        {
            // nothing to do
        }
    }
}
