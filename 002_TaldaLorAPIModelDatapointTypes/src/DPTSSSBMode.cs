/*
 * Enumerated datapoint type over DPTSSSBModeValues. Its constructor sets identifier 20.102, an
 * 8-bit data length and the default OnePush_MoveUpDown.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    // VALUE ENUM:ACCESS
    // 20.102
    public class DPTSSSBMode : EnumeratedDPT<DPTSSSBModeValues>
    {
        private const int dataLength = 8;

        public DPTSSSBMode()
        {
            ID = "20.102";
            Name = "DPT_HVACAirFlapMode";
            DataLengthInBits = dataLength;

            Value = DPTSSSBModeValues.OnePush_MoveUpDown;
        }
    }
}
