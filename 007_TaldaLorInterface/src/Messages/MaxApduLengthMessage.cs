/*
 * Message carrying a maximum APDU length as an unsigned 16-bit value that is fixed once the
 * constructor sets it.
 */
namespace TaldaLor.Interface.Messages
{
	public class MaxApduLengthMessage : BaseMessage
	{
		public ushort MaxApduLength { get; private set; }

		public MaxApduLengthMessage(ushort maxApduLength)
		{
			MaxApduLength = maxApduLength;
		}

		public override string ToString()
		{
			return string.Format("MaxAPDULength = {0}", this.MaxApduLength);
		}
	}
}
