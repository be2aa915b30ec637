/*
 * Declares a DPTFloat16 datapoint type, passing its ID and name labels and a lower-to-upper
 * ValueLimit to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTime1 : DPTFloat16
    {
        public DPTValueTime1():base(Labels.DPTValueTime1,
            Labels.DPTValueTime1_Name,
            new ValueLimit(Limits.DPTValueTime_LowerValue, Limits.DPTValueTime_UpperValue))
        {

        }
    }
}
