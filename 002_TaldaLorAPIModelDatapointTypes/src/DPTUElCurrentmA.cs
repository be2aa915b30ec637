/*
 * Datapoint that only passes its ID, a name, the number 1 and a value range of 0 to 4 to
 * DPTUInt16, adding nothing else.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 14.056
    /// </summary>
    public class DPTUElCurrentmA : DPTUInt16
    {
        public DPTUElCurrentmA()
            : base(
                "14.056",
                "電流 (mA)",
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
