/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT299.001 and an electric dipole moment
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricDipoleMoment : DPTFloat32
    {
        public DPTValueElectricDipoleMoment() : base("DPT299.001", "DPT299.001 Electric Dipole Moment (C·m)")
        {
            // nothing to do
        }
    }
}
