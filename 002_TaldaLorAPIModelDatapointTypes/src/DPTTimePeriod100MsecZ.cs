/*
 * Datapoint defined entirely by the arguments it passes to DPTU16Z8: an ID, a name, the number 2,
 * a range of 0 to 65535 and the caller's isReadDatapoint flag.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimePeriod100MsecZ : DPTU16Z8
    {
        /// <summary>
        /// Forwards to the public constructor with true.
        /// </summary>
        private DPTTimePeriod100MsecZ()
          : this(true)
        {
        }

        public DPTTimePeriod100MsecZ(bool isReadDatapoint = true)
           : base(
               "13.010",
               "8 ビットカウンター値あるいは 16 ビットカウンター値 10)",
               2,
               new ValueLimit()
               {
                   MinValue = 0,
                   MaxValue = 65535
               },
               isReadDatapoint)
        {
        }
    }
}
