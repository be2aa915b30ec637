/*
 * Configures the DPTFloat16 template for power density with the same ValueLimit of 15 to 16.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTPowerDensity : DPTFloat16
    {
        public DPTPowerDensity () : base ("DPST-14-25", "DPT_PowerDensity", new ValueLimit(15, 16))
        {
        }
    }
}
