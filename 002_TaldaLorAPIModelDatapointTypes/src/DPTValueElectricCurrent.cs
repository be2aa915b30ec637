/*
 * Declares a DPTFloat32 datapoint type passing ID DPT292.001 and an electric current name to the
 * base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueElectricCurrent : DPTFloat32
    {
        public DPTValueElectricCurrent() : base("DPT292.001", "DPT292.001 Electric current (A)")
        {
            // nothing to do
        }
    }
}
