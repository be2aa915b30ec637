/*
 * Declares a DPTFloat32 datapoint type from its ID and name labels only, with no ValueLimit.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueWeight : DPTFloat32
    {
        public DPTValueWeight():base(Labels.DPTValueWeight,
            Labels.DPTValueWeight_Name
            )
        {

        }
    }
}
