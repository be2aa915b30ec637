/*
 * Enumerated datapoint over DPTUpDownValues with a one-bit data length, starting at Up; it
 * overrides nothing from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTUpDown : EnumeratedDPT<DPTUpDownValues>
    {
        private const int DataLengthOfUpDown = 1;

        public DPTUpDown()
        {
            ID = "14-007";
            Name = "ブラインドのアップ・ダウン";
            DataLengthInBits = DataLengthOfUpDown;
            Value = (object)DPTUpDownValues.Up;
        }
    }
}
