/*
 * Declares a DPTFloat32 datapoint type passing ID DPT296.002 and an area name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueArea : DPTFloat32
    {
        public DPTValueArea() : base("DPT296.002", "DPT296.002 Area (m²)")
        {
            // nothing to do
        }
    }
}
