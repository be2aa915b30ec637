/*
 * Datapoint defined entirely by the arguments it passes to DPTUInt16: an ID, a name, the number 2
 * and a value range of 0 to 65535.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimePeriod100Msec : DPTUInt16
    {
        public DPTTimePeriod100Msec()
            : base(
                "13.010",
                "カウンター値16ビット符号付き",
                2,
                new ValueLimit()
                {
                    MinValue = 0,
                    MaxValue = 65535
                })
        {
        }
    }
}
