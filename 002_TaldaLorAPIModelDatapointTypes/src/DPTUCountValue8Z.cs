/*
 * Datapoint configured only by an ID, a name and the isReadDatapoint flag passed to DPTU8Z8.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTUCountValue8Z : DPTU8Z8
    {
        /// <summary>
        /// Forwards to the public constructor with true.
        /// </summary>
        private DPTUCountValue8Z()
          : this(true)
        {
        }

        public DPTUCountValue8Z(bool isReadDatapoint = true)
        : base(
            "14.010",
            "8 ビットカウンター値",
            isReadDatapoint)
        {
        }
    }
}
