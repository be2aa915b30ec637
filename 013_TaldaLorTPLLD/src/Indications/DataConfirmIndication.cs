/*
 * Recognises a one-byte confirmation, either 0x0F or 0x10, at the head of the received queue and
 * consumes it only when it matches; ToString reports the Confirmed flag.
 */
using System.Linq;

namespace TaldaLor.TP.LLD.Indications
{
    internal partial class DataConfirmIndication : BaseIndication
    {
        public bool Confirmed { get; set; }

        public static byte[] AcceptedValues = { 0x0F, 0x10 };

        private static readonly Common.Utils.CommonLogging.LogManagerFactory _logger = Common.Utils.CommonLogging.LogManager.GetLogger<DataConfirmIndication>();

        public static DataConfirmIndication TryParse(System.Collections.Concurrent.ConcurrentQueue<byte> data)
        {
            if (data is null || data.Count == 0)
            {
                _logger.Error("data is null or empty");
                return null;
            }

            // This check only peeks, so a head byte outside AcceptedValues returns null without
            // being dequeued; for example, a head byte of 0x11 stays queued.
            if (AcceptedValues.Contains(data.ElementAt(0)) == false)
            {
                return null;
            }

            byte result = 0x00;

            // Only the matched byte is removed, so any bytes queued behind it remain for the next
            // parse.
            if (!data.TryDequeue(out result))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }

            return new DataConfirmIndication((byte)result);
        }

        public override string ToString()
        {
            string s = null;

            s = string.Format("Confirmation of TelegramCommand {0}", Confirmed);

            return s;
        }
    }
}
