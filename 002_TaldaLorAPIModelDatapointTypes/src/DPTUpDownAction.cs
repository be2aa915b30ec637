/*
 * Enumerated datapoint over DPTUpDownActionValues with a two-bit data length, starting at UpDown;
 * it overrides nothing from EnumeratedDPT.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTUpDownAction : EnumeratedDPT<DPTUpDownActionValues>
    {
        private const int DataLengthOfUpDownAction = 2;

        public DPTUpDownAction()
        {
            ID = "14-008";
            Name = "ブラインドのアップダウン・動作";
            DataLengthInBits = DataLengthOfUpDownAction;
            Value = (object)DPTUpDownActionValues.UpDown;
        }
    }
}
