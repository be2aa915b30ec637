/*
 * Recognises a one-byte acknowledgement at the head of a received byte queue and wraps it as an
 * indication. TryParse first peeks at the byte and removes it only when it is a defined
 * AcknowledgeValue, so a buffer that doesn't match is left untouched for other parsers.
 */
using System;
using System.Linq;

namespace TaldaLor.TP.LLD.Indications
{
    internal partial class AcknowledgeIndication : BaseIndication
    {
        public AcknowledgeValue Value { get; set; }

        private static readonly Common.Utils.CommonLogging.LogManagerFactory _logger = Common.Utils.CommonLogging.LogManager.GetLogger<AcknowledgeIndication>();

        public static AcknowledgeIndication TryParse(System.Collections.Concurrent.ConcurrentQueue<byte> data)
        {
            if (data is null || data.Count == 0)
            {
                _logger.Error("data is null or empty");
                return null;
            }

            // ElementAt peeks at the head without removing it, so an undefined value returns null
            // and leaves the byte queued.
            if (Enum.IsDefined(typeof(AcknowledgeValue), (int)data.ElementAt(0)) == false)
            {
                return null;
            }

            byte result = 0x00;

            if (!data.TryDequeue(out result))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }

            return new AcknowledgeIndication((byte)result);
        }

        public override string ToString()
        {
            string s = null;

            s = string.Format("Acknowledgement {0}", Value);

            return s;
        }
    }
}
