/*
 * Declares a DPTFloat16 datapoint type, passing its ID and name labels and its own DPTValueWspkmh
 * lower-to-upper ValueLimit to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueWspkmh : DPTFloat16
    {
        public DPTValueWspkmh():base(Labels.DPTValueWspkmh,
            Labels.DPTValueWspkmh_Name,
            new ValueLimit(Limits.DPTValueWspkmh_LowerValue, Limits.DPTValueWspkmh_UpperValue)
            )
        {

        }
    }
}
