/*
 * Binds DPT 7.2000, DPT_Enable_HCstage_Z, to the DPTN8Z8 template over DPTEnableHCstageZValues.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTEnableHCstageZ : DPTN8Z8<DPTEnableHCstageZValues>
    {
        /// <summary>
        /// The private parameterless constructor always builds a read datapoint.
        /// </summary>
        private DPTEnableHCstageZ() : this(true) { }
        public DPTEnableHCstageZ(bool isReadDatapoint = true) : base("7.2000", "DPT_Enable_HCstage_Z", isReadDatapoint) { }
    }
}
