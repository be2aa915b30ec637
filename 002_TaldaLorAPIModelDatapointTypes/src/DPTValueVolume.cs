/*
 * Declares a DPTFloat32 datapoint type from its ID and name labels only, with no ValueLimit.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueVolume : DPTFloat32
    {
        public DPTValueVolume():base(Labels.DPTValueVolume,
            Labels.DPTValueVolume_Name
            )
        {

        }
    }
}
