/*
 * Extends the DPTU8B8 datapoint as 20.1000 with a value limit of 0 to 2. It adds one check to
 * telegram handling, which runs only after the base handling accepts the payload.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///20.1000
    /// </summary>
    public class DPTLockSign : DPTU8B8<DPTLockSignType>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTLockSign>();

        public DPTLockSign() : base("20.1000", "DPTLockSign", new ValueLimit(0, 2))
        {
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (!base.HandleTelegram(payload))
            {
                return false;
            }
            else
            {
                //check reserved - 2 least significant bits used
                if (payload[2] > 3)
                {
                    Log.Warn("Wrong telegram data found: Byte 2 is: {0}. Reserved bits are set!", payload[2]);
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
