/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT303.006 and an electromotive force
 * display name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectromotiveForce : DPTFloat32
    {
        public DPTValueElectromotiveForce() : base("DPT303.006", "DPT303.006 Electromotive force (V)")
        {
            // nothing to do
        }
    }
}
