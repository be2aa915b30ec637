/*
 * Declares datapoint type 5.005, with all behaviour inherited from DPTU16U8.
 */
using TaldaLor.API.Model.Templates;


namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTScalingSpeed : DPTU16U8
    {
        public DPTScalingSpeed() : base("5.005", "DPT_ScalingSpeed") {
        }
    }
}
