/*
 * Enumerated heater mode datapoint whose constructor sets identifier, name, a 5-bit data length
 * and HeatStageAOn_Off as the starting value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTHeaterMode : EnumeratedDPT<DPTHeaterModeValues>
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 8;

        public DPTHeaterMode()
        {
            ID = "Heater_Mode";
            Name = "Heater Mode";
            DataLengthInBits = 5;
            Value = DPTHeaterModeValues.HeatStageAOn_Off;
        } /* DPTHeaterMode */
    } /* DPTHeaterMode */
} /* namespace */
