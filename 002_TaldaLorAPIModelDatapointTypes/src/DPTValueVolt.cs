/*
 * Declares a DPTFloat16 datapoint type, passing its ID and name labels and a DPTValueVolt
 * lower-to-upper ValueLimit to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueVolt : DPTFloat16
    {
        public DPTValueVolt():base(Labels.DPTValueVolt,
            Labels.DPTValueVolt_Name,
            new ValueLimit(Limits.DPTValueVolt_LowerValue, Limits.DPTValueVolt_UpperValue)
            )
        {

        }
    }
}
