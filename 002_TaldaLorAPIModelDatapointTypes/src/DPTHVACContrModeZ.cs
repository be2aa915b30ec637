/*
 * Binds the HVAC Contr mode values to the DPTN8Z8 base with this identifier and name. The read
 * flag defaults to true, and the private constructor also fixes it at true.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACContrModeZ : DPTN8Z8<DPTHVACContrModeValues>
    {
        private DPTHVACContrModeZ() : this(true) { } /* just for internal use */

        public DPTHVACContrModeZ(bool isReadDatapoint = true) : base("HVACContrMode_Z", "HVAC Contr Mode-Z (DPT 20.106) ", isReadDatapoint)
        {
        }
    } /* DPTHVACContrModeZ */
} /* namespace */
