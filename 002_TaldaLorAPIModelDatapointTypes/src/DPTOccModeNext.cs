/*
 * Binds the DPTU16N8 template to occupancy mode values, supplying only the identifier and name.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;

    public class DPTOccModeNext : DPTU16N8<DPTOccModeValues>
    {
        public DPTOccModeNext() : base("DPST-20-2", "DPT_OccModeNext")
        {
        }
    }
}
