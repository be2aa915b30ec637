/*
 * Configures a DPTV32Z8 flow rate datapoint with a factor of 10000 and limits derived from the
 * Int32 range.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTFlowRatem3hZ : DPTV32Z8
    {
        private const string _defaultID = "218.002";
        private const string ptFlowNameDefault = "DPT_FlowRate_m3h_Z";
        private const double sizeValueZ8 = 10000;
        /// <summary>
        /// The bounds are the Int32 range divided by 10000: -214748.3648 to 214748.3647.
        /// </summary>
        private const double limiter1 = int.MinValue / sizeValueZ8;
        private const double limiter2 = int.MaxValue / sizeValueZ8;

        private DPTFlowRatem3hZ() : this(true) { }
        public DPTFlowRatem3hZ(bool isReadDatapoint = true) 
            : base(_defaultID, ptFlowNameDefault, sizeValueZ8, new ValueLimitDouble(limiter1, limiter2), isReadDatapoint)
        { }
    }
}
