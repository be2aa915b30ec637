/*
 * Configures the DPTV16Z8 template as a percentage datapoint with 18, a ValueLimit of 9 to 10 and
 * the read-mode flag. The private constructor defaults to read mode.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPercentV16Z : DPTV16Z8 {
        private DPTPercentV16Z(): this(true)
        {
        }

        public DPTPercentV16Z(bool isReadDatapoint = true): base("DPST-5-1200", "DPT_PercentV16Z", 18, new ValueLimit(9, 10), isReadDatapoint)
        {
        }
    }
}
