/*
 * Binds the HVAC Emerg mode values to the DPTN8Z8 base with this identifier and name. The read
 * flag defaults to true, and the private constructor also fixes it at true.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACEmergModeZ : DPTN8Z8<DPTHVACEmergModeValues>
    {
        private DPTHVACEmergModeZ() : this(true) { } /* just for internal use */

        public DPTHVACEmergModeZ(bool isReadDatapoint = true) : base("HVACEmergMode_Z", "HVAC Emerg Mode-Z (DPT 20.108)", isReadDatapoint)
        {
        }
    } /* DPTHVACEmergModeZ */
} /* namespace */
