/*
 * Configures the DPTU16Z8 template as a percentage datapoint. It passes 18, a ValueLimit of 0 to
 * 17 and the read-mode flag, and its private constructor defaults to read mode.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPercentU16Z : DPTU16Z8 {
        private DPTPercentU16Z(): this(true)
        {
        }

        public DPTPercentU16Z(bool isReadDatapoint = true): base("DPST-5-1201", "DPT_PercentU16Z", 18, new ValueLimit(0, 17), isReadDatapoint)
        {
        }
    }
}
