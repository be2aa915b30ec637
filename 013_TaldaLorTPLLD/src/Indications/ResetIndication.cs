/*
 * Recognises the two-byte reset reply 0x00, 0x12 at the head of the received queue and consumes it
 * only once both bytes are present and match. The indication carries no fields beyond its payload.
 */
using System.Linq;

namespace TaldaLor.TP.LLD.Indications
{
    internal class ResetIndication : BaseIndication
    {
        public ResetIndication(byte[] data)
            : base(data)
        {
        }

        private static readonly Common.Utils.CommonLogging.LogManagerFactory _logger = Common.Utils.CommonLogging.LogManager.GetLogger<ResetIndication>();

        /// <summary>
        /// Signature[0] is also used by IndicationParser.WaitingForMoreBytes to detect a reset
        /// reply that has only partly arrived.
        /// </summary>
        public static byte[] Signature = { 0x00, 0x12 };

        public static ResetIndication TryParse(System.Collections.Concurrent.ConcurrentQueue<byte> data)
        {
            if (data is null || data.Count == 0)
            {
                _logger.Error("data is null or empty");
                return null;
            }

            // A lone first byte returns null without being dequeued, so it stays queued until the
            // second byte arrives.
            if (data.Count < 2)
            {
                return null;
            }

            if (data.ElementAt(0) != ResetIndication.Signature[0] ||
                data.ElementAt(1) != ResetIndication.Signature[1])
            {
                return null;
            }

            var result = new byte[2];

            if (!data.TryDequeue(out result[0]))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }

            if (!data.TryDequeue(out result[1]))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }

            return new ResetIndication(result);
        }

        public override string ToString()
        {
            return "Reset indication received";
        }
    }
}
