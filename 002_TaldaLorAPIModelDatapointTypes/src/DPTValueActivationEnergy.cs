/*
 * Declares a DPTFloat32 datapoint type passing ID DPT292.014 plus an activation energy display
 * name to the base constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueActivationEnergy : DPTFloat32
    {
        public DPTValueActivationEnergy() : base("DPT292.014", "DPT292.001 Activation Energy (J/mol)")
        {
            // nothing to do
        }
    }
}
