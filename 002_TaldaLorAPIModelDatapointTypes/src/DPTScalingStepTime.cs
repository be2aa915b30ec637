/*
 * Declares datapoint type 5.006, with all behaviour inherited from DPTU16U8.
 */
using TaldaLor.API.Model.Templates;


namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTScalingStepTime : DPTU16U8
    {
        public DPTScalingStepTime() : base("5.006", "DPT_ScalingStepTime") {
        }
    }
}
