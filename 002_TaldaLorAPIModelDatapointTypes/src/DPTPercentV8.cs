/*
 * Binds the DPTInt8 template to a percentage identifier and name.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPercentV8 : DPTInt8
    {
        public DPTPercentV8() : base("DPST-6-1", "DPT_Percent_V8")
        {
        }
    }
}
