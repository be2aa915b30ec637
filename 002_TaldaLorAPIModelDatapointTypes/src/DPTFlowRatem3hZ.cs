using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTFlowRatem3hZ : DPTV32Z8
    {
        /// <summary>
        /// The parameterless constructor is private and always builds a read datapoint.
        /// </summary>
        private DPTFlowRatem3hZ() : this(true) { }
        public DPTFlowRatem3hZ(bool isReadDatapoint = true) 
            : base(_defaultID, ptFlowNameDefault, sizeValueZ8, new ValueLimitDouble(limiter1, limiter2), isReadDatapoint)
        { }
    }
}
