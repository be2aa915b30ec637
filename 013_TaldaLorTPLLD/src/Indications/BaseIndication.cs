/*
 * Common base for received indications, keeping the raw bytes they were built from in Payload.
 */
namespace TaldaLor.TP.LLD.Indications
{
    internal abstract class BaseIndication
    {
        public byte[] Payload { get; set; }

        public abstract override string ToString();

        public BaseIndication(byte[] data)
        {
            Payload = data;
        }
    }
}
