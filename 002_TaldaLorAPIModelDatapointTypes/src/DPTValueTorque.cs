/*
 * Declares a DPTFloat32 datapoint type from its ID and name labels only, with no ValueLimit.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTorque : DPTFloat32
    {
        public DPTValueTorque():base(Labels.DPTValueTorque,
            Labels.DPTValueTorque_Name
            )
        {

        }
    }
}
