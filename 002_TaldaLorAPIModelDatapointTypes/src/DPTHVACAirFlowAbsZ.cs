/*
 * Passes DPTU16Z8 this datapoint's identifier, name, the constant 2, a 0 to 65535 limit and the
 * read flag, which defaults to true.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACAirFlowAbsZ : DPTU16Z8
    {
        private DPTHVACAirFlowAbsZ() : this(true) { } /* just for internal use */

        public DPTHVACAirFlowAbsZ(bool isReadDatapoint = true) : base("HVACAirFlow_AbsZ", "HVAC Air Flow Abs-Z (DPT 5.010)", 2, new ValueLimit(0, 65535), isReadDatapoint)
        { }
    } /* DPTHVACAirFlowAbsZ */
} /* namespace */
