/*
 * Recognizes a state indication at the head of a shared byte queue and exposes it as five status
 * flags, which ToString renders as labelled lines. TryParse peeks at the first byte and removes it
 * only once it matches, so a rejected byte stays queued for other parsers.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.TP.LLD.Indications
{
    internal partial class StateIndication : BaseIndication
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<StateIndication>();

        public bool SlaveCollision { get; set; }

        public bool ReceiveError { get; set; }

        public bool TransmitterError { get; set; }

        public bool ProtocolError { get; set; }

        public bool TemperatureWarning { get; set; }

        /// <summary>tries to parse and create an <see cref="StateIndication"/></summary>
        /// <param name="bytes">payload</param>
        /// <returns>Returns new <see cref="StateIndication"/> if parsing was successful, oterwise null</returns>
        public static StateIndication TryParse(ConcurrentQueue<byte> bytes)
        {
            var ret = (StateIndication) null;

            if (bytes == null || bytes.Count == 0)
            {
                return ret;
            }

            // ElementAt peeks without removing; both low bits must be set, so 0x07 (0x07 & 3 = 3)
            // passes while 0x05 (0x05 & 3 = 1) returns null.
            if ((bytes.ElementAt(0) & 3) != 3)
            {
                return ret;
            }

            var data = (byte) 0;
            // Dequeue can still fail if another consumer drains the queue after the peek; that
            // case is logged and yields null.
            if (!bytes.TryDequeue(out data))
            {
                Logger.Error(ResourceStrings.GetString(40382));
                return (StateIndication) null;
            }

            return new StateIndication(data);
        }

        /// <summary>provides formatted string output of this instance</summary>
        /// <returns>Returns a <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // A header line, then one line per flag as label plus True or False, then a closing
            // text with no trailing newline.
            sb.AppendLine(ResourceStrings.GetString(40418));
            sb.AppendLine(ResourceStrings.GetString(40447) + SlaveCollision);
            sb.AppendLine(ResourceStrings.GetString(39986) + ReceiveError);
            sb.AppendLine(ResourceStrings.GetString(40342) + TransmitterError);
            sb.AppendLine(ResourceStrings.GetString(39975) + ProtocolError);
            sb.AppendLine(ResourceStrings.GetString(40393) + TemperatureWarning);
            sb.Append(ResourceStrings.GetString(39984));

            var result = sb.ToString();
            return result;
        }
    }
}
