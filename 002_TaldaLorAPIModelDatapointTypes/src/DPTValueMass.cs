/*
 * Declares a DPTFloat32 datapoint type passing ID DPT303.002 and a mass name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueMass : DPTFloat32
    {
        public DPTValueMass() : base("DPT303.002", "DPT303.002 Mass (kg)")
        {
            // nothing to do
        }
    }
}
