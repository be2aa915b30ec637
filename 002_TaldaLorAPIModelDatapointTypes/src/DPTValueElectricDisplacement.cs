/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT300.005 and an electric displacement
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricDisplacement : DPTFloat32
    {
        public DPTValueElectricDisplacement() : base("DPT300.005", "DPT300.005 Electric Displacement (C/m²)")
        {
            // nothing to do
        }
    }
}
