/*
 * Configures the DPTInt16WithInvalidValue template with an identifier, a name, 18 and a ValueLimit
 * of 9 to 10.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPercentV16 : DPTInt16WithInvalidValue
    {
        public DPTPercentV16(): base("DPST-5-11", "DPT_Percent_V16", 18, new ValueLimit(9, 10))
        {
        }
    }
}
