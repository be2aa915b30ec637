/*
 * Declares a DPTFloat16 datapoint type whose base receives its ID and name labels plus a
 * ValueLimit built from the DPTValueVolumeFlow lower and upper bounds.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueVolumeFlow : DPTFloat16
    {
        public DPTValueVolumeFlow():base(Labels.DPTValueVolumeFlow,
            Labels.DPTValueVolumeFlow_Name,
            new ValueLimit(Limits.DPTValueVolumeFlow_LowerValue, Limits.DPTValueVolumeFlow_UpperValue)
            )
        {

        }
    }
}
