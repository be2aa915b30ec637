/*
 * Recognises the two-byte product-ID reply, which starts with ProductIdCode 0x11, and exposes its
 * second byte as ProductId. TryParse consumes both bytes once the head byte matches.
 */
using System.Linq;

namespace TaldaLor.TP.LLD.Indications
{
    internal class ProductIDIndication : BaseIndication
    {
        public byte ProductId { get; set; }

        public ProductIDIndication(byte[] data)
            : base(data)
        {
            // Expects at least two bytes: index 0 holds the code and index 1 the product ID.
            ProductId = data[1];
        }

        private static readonly Common.Utils.CommonLogging.LogManagerFactory _logger = Common.Utils.CommonLogging.LogManager.GetLogger<ProductIDIndication>();

        public static byte ProductIdCode = (byte)0x11;

        public static ProductIDIndication TryParse(System.Collections.Concurrent.ConcurrentQueue<byte> data)
        {
            if (data is null || data.Count == 0)
            {
                _logger.Error("data is null or empty");
                return null;
            }

            // Only the head byte is checked before dequeuing; IndicationParser.WaitingForMoreBytes
            // holds off while only this byte has arrived after a ProductIDCommand.
            if (data.ElementAt(0) != ProductIdCode)
            {
                return null;
            }

            byte result1 = 0x00;
            byte result2 = 0x00;

            if (!data.TryDequeue(out result1))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }
            if (!data.TryDequeue(out result2))
            {
                _logger.Error("Peek from buffer failed.");
                return null;
            }

            // For example, a queue of 0x11, 0x05 gives Payload {0x11, 0x05} and ProductId 5.
            return new ProductIDIndication(new byte[] { result1, result2 });
        }

        public override string ToString()
        {
            string s = null;

            s = string.Format("Product Type: {0}", ProductId);

            return s;
        }
    }
}
