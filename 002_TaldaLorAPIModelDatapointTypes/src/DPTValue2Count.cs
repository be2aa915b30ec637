/*
 * Datapoint that passes DPTInt16WithInvalidValue an ID, a name, the number 1 and a range spanning
 * the full 32-bit signed integer range.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValue2Count : DPTInt16WithInvalidValue
    {
        public DPTValue2Count()
            : base(
                "14.019",
                "カウンター値16ビット符号付き",
                1,
                new ValueLimit()
                {
                    MinValue = -2147483648,
                    MaxValue = 2147483647
                })
        {
        }
    }
}
