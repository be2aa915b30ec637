/*
 * Datapoint defined entirely by the arguments it passes to DPTU16Z8: an ID, a name, the number 1,
 * a range of 0 to 4 and the isReadDatapoint flag.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTUCountValue16Z : DPTU16Z8
    {
        /// <summary>
        /// Forwards to the public constructor with true.
        /// </summary>
        private DPTUCountValue16Z()
        : this(true)
        {
        }

        public DPTUCountValue16Z(bool isReadDatapoint = true)
            : base(
                "14.078",
                "8 ビットカウンター値あるいは 16 ビットカウンター値",
                1,
                new ValueLimit()
                {
                    MinValue = 0,
                    MaxValue = 4
                },
                isReadDatapoint)
        {
        }
    }
}
