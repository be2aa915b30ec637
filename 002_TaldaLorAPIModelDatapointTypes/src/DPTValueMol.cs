/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT304.008 and an
 * amount-of-substance name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMol : DPTFloat32
    {
        public DPTValueMol() : base("DPT304.008", "DPT304.008 Amount of substance (mol)")
        {
            // nothing to do
        }
    }
}
