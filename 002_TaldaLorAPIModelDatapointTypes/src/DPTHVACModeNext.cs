/*
 * Binds the mode-next value enum to DPTU16N8 by passing only an identifier and a name; no read
 * flag is chosen here.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACModeNext : DPTU16N8<DPTHVACModeNextValues> /* represents DPT 20.103 */
    {
        /* empty constructor */
        public DPTHVACModeNext() : base("HVACModeNext", "HVAC Mode Next (DPT 20.103)")
        {
        }
    } /* DPTHVACModeNext */
} /* namespace */
