/*
 * Declares a DPTInt32 datapoint type built from just its ID and name labels.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTVolumeLiquidLitre : DPTInt32
    {
        public DPTVolumeLiquidLitre():base(Labels.DPTVolumeLiquidLitre,
            Labels.DPTVolumeLiquidLitre_Name
            )
        {

        }
    }
}
