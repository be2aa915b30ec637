/*
 * Declares a DPTFloat16 datapoint type whose ValueLimit reuses the same DPTValueTime lower and
 * upper bounds as DPTValueTime1.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueTime2 : DPTFloat16
    {
        public DPTValueTime2():base(Labels.DPTValueTime2,
            Labels.DPTValueTime2_Name,
            new ValueLimit(Limits.DPTValueTime_LowerValue, Limits.DPTValueTime_UpperValue))
        {

        }
    }
}
