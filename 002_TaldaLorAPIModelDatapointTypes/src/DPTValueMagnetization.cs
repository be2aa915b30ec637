/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT306.006 and a
 * magnetization name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagnetization : DPTFloat32
    {
        public DPTValueMagnetization() : base("DPT306.006", "DPT306.006 Magnetization (A/m)")
        {
            // nothing to do
        }
    }
}
