/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT302.005 and a
 * resistivity name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueResistivity : DPTFloat32
    {
        public DPTValueResistivity() : base("DPT302.005", "DPT302.005 Resistivity (Ω·m)")
        {
            // nothing to do
        }
    }
}
