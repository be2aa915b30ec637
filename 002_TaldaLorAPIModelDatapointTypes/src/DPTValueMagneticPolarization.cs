/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT305.003 and a magnetic polarization
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMagneticPolarization : DPTFloat32
    {
        public DPTValueMagneticPolarization() : base("DPT305.003", "DPT305.003 Magnetic Polarization (T)")
        {
            // nothing to do
        }
    }
}
