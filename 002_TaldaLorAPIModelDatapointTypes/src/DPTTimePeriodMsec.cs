/*
 * Datapoint that only passes its ID, a name, the number 1 and a value range of 0 to 4 to
 * DPTUInt16, adding no behaviour of its own.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 14.005
    /// </summary>
    public class DPTTimePeriodMsec : DPTUInt16
    {
        public DPTTimePeriodMsec()
            : base(
                "14.005",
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
