using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Signed relative air flow with a length of 2, limited to -2048 through 2047.
    /// </summary>
    public class DPTHVACAirFlowRelZ : DPTV16Z8 /* closed variant for DPT 5.011 */
    {
        private DPTHVACAirFlowRelZ() : this(true) { } /* just for internal use */

        public DPTHVACAirFlowRelZ(bool isReadDatapoint = true) : base("HVACAirFlow_RelZ", "HVAC Air Flow Rel-Z (DPT 5.011)", 2, new ValueLimit(-2048, 2047), isReadDatapoint)
        { }
    } /* DPTHVACAirFlowRelZ */
} /* namespace */
