/*
 * Enumerated datapoint type over DPTStateControlValues with identifier 1.21. The constructor
 * declares a 6-bit length and defaults to the member whose value is zero.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // ACK|VALUE:ACK|ERROR|OVERRIDEN|INALARM|VALID|TRANSITION|CONTROLO
    // 1.21
    public class DPTStateControl : EnumeratedDPT<DPTStateControlValues>
    {
        private const int dataLength = 2;

        public DPTStateControl()
        {
            ID = "1.21";
            Name = "DPT_StateControl";
            DataLengthInBits = 6;

            Value = (DPTStateControlValues)0;
        }
    }
}
