/*
 * Declares a DPTFloat32 datapoint type passing ID DPT297.002 and a density name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueDensity : DPTFloat32
    {
        public DPTValueDensity() : base("DPT297.002", "DPT297.002 Density (kg/m³)")
        {
            // nothing to do
        }
    }
}
