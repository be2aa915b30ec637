/*
 * Enumerated HVAC Emerg mode datapoint whose constructor sets identifier, name, a 5-bit data
 * length and Normal as the starting value; EnumeratedDPT supplies everything else.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACEmergMode : EnumeratedDPT<DPTHVACEmergModeValues>
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 8;

        public DPTHVACEmergMode()
        {
            ID = "HVAC_Emerg_Mode";
            Name = "HVAC Emerg Mode";
            DataLengthInBits = 5;
            Value = DPTHVACEmergModeValues.Normal;
        } /* DPTHVACEmergMode */
    } /* DPTHVACEmergMode */
} /* namespace */
