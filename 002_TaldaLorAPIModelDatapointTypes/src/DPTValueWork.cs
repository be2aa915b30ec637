/*
 * Declares a DPTFloat32 datapoint type from its ID and name labels only, with no ValueLimit.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueWork : DPTFloat32
    {
        public DPTValueWork():base(Labels.DPTValueWork,
            Labels.DPTValueWork_Name
            )
        {

        }
    }
}
