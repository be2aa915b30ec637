/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT304.002 and an electromagnetic moment
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectromagneticMoment : DPTFloat32
    {
        public DPTValueElectromagneticMoment() : base("DPT304.002", "DPT304.002 Electromagnetic moment (A·m²)")
        {
            // nothing to do
        }
    }
}
