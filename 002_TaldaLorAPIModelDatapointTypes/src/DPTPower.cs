/*
 * Configures the DPTFloat16 template for power with a ValueLimit of 15 to 16.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPower : DPTFloat16
    {
        public DPTPower() : base ("DPST-14-24", "DPT_Power", new ValueLimit(15, 16))
        {
        }
    }
}
