/*
 * Datapoint defined entirely by the arguments it passes to DPTUInt16: an ID, a name, the number 17
 * and a value range of 0 to 131072.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimePeriod10Msec : DPTUInt16
    {
        public DPTTimePeriod10Msec()
            : base(
                "14.001",
                "カウンター値16ビット符号付き",
                17,
                new ValueLimit()
                {
                    MinValue = 0,
                    MaxValue = 131072
                })
        {
        }
    }
}
