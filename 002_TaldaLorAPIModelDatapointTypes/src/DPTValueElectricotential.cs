/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT303.010 and an electropotential display
 * name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricotential : DPTFloat32
    {
        public DPTValueElectricotential() : base("DPT303.010", "DPT303.010 Electropotential (V)")
        {
            // nothing to do
        }
    }
}
