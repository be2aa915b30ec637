/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT297.001 and an electrical conductivity
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricalConductivity : DPTFloat32
    {
        public DPTValueElectricalConductivity() : base("DPT297.001", "DPT297.001 Electrical conductivity (S/m)")
        {
            // nothing to do
        }
    }
}
