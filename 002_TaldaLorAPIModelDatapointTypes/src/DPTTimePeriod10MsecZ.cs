/*
 * Datapoint defined entirely by the arguments it passes to DPTU16Z8: an ID, a name, the number 17,
 * a range of 0 to 131072 and the isReadDatapoint flag.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimePeriod10MsecZ : DPTU16Z8
    {
        /// <summary>
        /// Forwards to the public constructor with true.
        /// </summary>
        private DPTTimePeriod10MsecZ()
          : this(true)
        {
        }

        public DPTTimePeriod10MsecZ(bool isReadDatapoint = true)
           : base(
               "14.002",
               "8 ビットカウンター値あるいは 16 ビットカウンター値",
               17,
               new ValueLimit()
               {
                   MinValue = 0,
                   MaxValue = 131072
               },
               isReadDatapoint)
        {
        }
    }
}
