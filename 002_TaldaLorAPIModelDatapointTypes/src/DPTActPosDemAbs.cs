/*
 * Handles the U8B8 datapoint type 20.126, DPT_ActPosDemAbs, limited to values 0 to 2. The base
 * class parses incoming telegrams first, and only after that succeeds is byte 2 of the payload
 * checked.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 20.126
    /// </summary>
    public class DPTActPosDemAbs : DPTU8B8<DPTActPosDemAbsType>
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTActPosDemAbs>();

        public DPTActPosDemAbs() : base("20.126", "DPT_ActPosDemAbs", new ValueLimit((byte)0, (byte)2))
        {
        }

        /// <summary>
        /// Handles stream of Payload
        /// </summary>
        /// <param name="payload">Payload of APDU (without first 2 Bytes)</param>
        /// <returns>false on parse error</returns>
        public override bool HandleTelegram(Byte[] payload)
        {
            bool result = false;

            // The base parse must succeed first; otherwise the result stays false and payload[2]
            // is never read.
            if (!(base.HandleTelegram(payload) == false))
            {
                // For example, payload[2] = 3 logs a warning and returns false, while 0, 1 or 2
                // return true.
                if (payload[2] <= 2)
                {
                    result = true;
                }
                else
                {
                    _logger.Warn("Invalid payload length {0}", payload[2]);
                    result = false;
                }
            }

            return result;
        }
    }
}
