/*
 * Declares a DPTInt32 datapoint type from its ID and name labels only.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTVolumem3 : DPTInt32
    {
        public DPTVolumem3():base(Labels.DPTVolumem3,
            Labels.DPTVolumem3_Name
            )
        {

        }
    }
}
