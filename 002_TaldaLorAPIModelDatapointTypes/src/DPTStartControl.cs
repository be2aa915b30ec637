/*
 * Enumerated datapoint type over DPTStartControlValues with identifier 1.020. The constructor
 * declares a 6-bit data length and a Stop default.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // ACK|VALUE:ACK|START|CONTROL|
    // 1.020
    public class DPTStartControl : EnumeratedDPT<DPTStartControlValues>
    {
        private const int dataLength = 2;

        public DPTStartControl()
        {
            ID = "1.020";
            Name = "DPT_StartControl";
            DataLengthInBits = 6;

            Value = DPTStartControlValues.Stop;
        }
    }
}
