/*
 * Ties the HVAC mode values to DPTN8Z8 with the mode-Z identifier and name. The read flag defaults
 * to true, as in the private constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACModeZ : DPTN8Z8<DPTHVACModeValues>
    {
        private DPTHVACModeZ() : this(true) { } /* just for internal use */

        public DPTHVACModeZ(bool isReadDatapoint = true) : base("HVACMode_Z", "HVAC Mode-Z (DPT 20.105)", isReadDatapoint)
        {
        }
    } /* DPTHVACModeZ */
} /* namespace */
