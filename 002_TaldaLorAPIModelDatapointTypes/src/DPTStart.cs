/*
 * Enumerated one-bit datapoint type over DPTStartValues with identifier 1.10, whose constructor
 * sets the default to Stop.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // START:STOP
    // 1.10
    public class DPTStart : EnumeratedDPT<DPTStartValues>
    {
        private const int dataLength = 1;

        public DPTStart()
        {
            ID = "1.10";
            Name = "DPT_Start";
            DataLengthInBits = 1;

            Value = DPTStartValues.Stop;
        }
    }
}
