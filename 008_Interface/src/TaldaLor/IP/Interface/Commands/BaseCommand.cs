/*
 * Holds the state shared by every command: the encoded bytes, the source and destination
 * endpoints, and the send, timeout and retry bookkeeping. Subclass constructors fill CommandData
 * after this base constructor runs, and may override the defaults it sets.
 */
using System.Net;
using TaldaLor.IP.Interface.CommonType;

namespace TaldaLor.IP.Interface.Commands
{
    public abstract class BaseCommand
    {
        public byte[] CommandData { get; set; }

        public bool Sent { get; set; }

        public long TimeSent { get; set; }

        public bool WaitResponse { get; set; }

        public byte[] ResponseData { get; set; }

        public bool IsMulticast { get; set; }

        public IPEndPoint Source { get; set; }

        public IPEndPoint Destination { get; set; }

        public long TimeoutMS { get; set; }

        public int NumberOfRetries { get; set; }

        public int MaxNumberOfRetries { get; set; }

        public abstract override string ToString();

        /// <summary>
        /// Defaults to no retries and no awaited response, so a subclass that expects a reply must
        /// set WaitResponse and MaxNumberOfRetries itself.
        /// </summary>
        public BaseCommand(IPEndPoint source, IPEndPoint destination)
        {
            this.Source = source;
            this.Destination = destination;
            TimeoutMS = ArrayResources.GetInt(3);
            NumberOfRetries = 0;
            MaxNumberOfRetries = 0;
            WaitResponse = false;
        }

        /// <summary>
        /// Only increments NumberOfRetries; it does not compare the count with MaxNumberOfRetries
        /// or reset Sent.
        /// </summary>
        public virtual void PrepareForResend()
        {
            int numRetries;
            numRetries = NumberOfRetries + 1;
            NumberOfRetries = numRetries;
        }
    }
}
