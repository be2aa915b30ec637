/*
 * Enumerated HVAC mode datapoint whose constructor sets its identifier, a name tagged DPT 20.102,
 * a 5-bit data length and Auto as the initial value. EnumeratedDPT provides the remaining
 * behaviour.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACMode : EnumeratedDPT<DPTHVACModeValues> /* DPT 20.102 */
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 8;

        public DPTHVACMode()
        {
            ID = "HVAC_Mode";
            Name = "HVAC Mode (DPT 20.102)";
            DataLengthInBits = 5;
            Value = DPTHVACModeValues.Auto;
        } /* Constructor */
    } /* DPTHVACMode */
} /* namespace */
