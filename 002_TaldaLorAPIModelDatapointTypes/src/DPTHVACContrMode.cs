/*
 * Enumerated HVAC Contr mode datapoint whose constructor sets identifier, name, a 5-bit data
 * length and Auto as the starting value; EnumeratedDPT supplies the rest.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHVACContrMode : EnumeratedDPT<DPTHVACContrModeValues>
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 8;

        public DPTHVACContrMode()
        {
            ID = "HVAC_Contr_Mode";
            Name = "HVAC Contr Mode";
            DataLengthInBits = 5;
            Value = DPTHVACContrModeValues.Auto;
        } /* DPTHVACContrMode */
    } /* DPTHVACContrMode */
} /* namespace */
