/*
 * Datapoint defined entirely by the arguments it passes to DPTUInt16: an ID, a name, the number 1
 * and a range of 0 to 4.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValue2Ucount : DPTUInt16
    {
        public DPTValue2Ucount()
            : base(
                "14.077",
                "カウンター値16ビット符号なし",
                1,
                new ValueLimit()
                {
                    MinValue = 0,
                    MaxValue = 4
                })
        {
        }
    }
}
