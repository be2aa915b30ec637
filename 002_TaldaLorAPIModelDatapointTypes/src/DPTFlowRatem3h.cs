/*
 * Declares a flow rate datapoint that reuses DPTInt32 handling and supplies only its ID and name.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 165.001
    /// </summary>
    public class DPTFlowRatem3h : DPTInt32
    {
        public DPTFlowRatem3h() : base("165.001", "DPT_FlowRate_m3/h")
        {
        }
    }
}
