/*
 * Enumerated fuel type datapoint whose constructor only sets its identifier, display name, a 5-bit
 * data length and Auto as the starting value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTFuelType : EnumeratedDPT<DPTFuelTypeValues>
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 8; /* 8 Bits = 1 Octet; defined directly here */

        public DPTFuelType()
        {
            ID = "HVAC.Fuel_Type";
            Name = "Fuel Type (DPT 29.010)";
            DataLengthInBits = 5;
            Value = DPTFuelTypeValues.Auto;
        } /* DPTFuelType */
    } /* DPTFuelType */
} /* namespace */
