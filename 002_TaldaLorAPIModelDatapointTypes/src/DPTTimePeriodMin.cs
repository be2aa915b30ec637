/*
 * Datapoint defined entirely by the arguments it passes to DPTUInt16: an ID, a name, the number 1
 * and a value range of 0 to 4.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimePeriodMin : DPTUInt16
    {
        public DPTTimePeriodMin()
            : base(
                "14.006",
                "カウンター値16ビット符号付き",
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
