/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT303.008 and an electric polarization
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricPolarization : DPTFloat32
    {
        public DPTValueElectricPolarization() : base("DPT303.008", "DPT303.008 Electric polarization (C/m²)")
        {
            // nothing to do
        }
    }
}
