/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT304.005 and a
 * magnetic moment name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagneticMoment : DPTFloat32
    {
        public DPTValueMagneticMoment() : base("DPT304.005", "DPT304.005 Magnetic moment (Wb·m)")
        {
            // nothing to do
        }
    }
}
