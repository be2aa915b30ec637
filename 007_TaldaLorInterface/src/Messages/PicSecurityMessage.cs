/*
 * Message wrapping a decrypted byte array; only code in the same assembly can create it.
 */
using System;
namespace TaldaLor.Interface.Messages
{
	public class PicSecurityMessage : BaseMessage
	{
		internal PicSecurityMessage(byte[] b)
		{
			DecryptedMessage = b;
		}

		public byte[] DecryptedMessage { get; private set; }

		/// <summary>
		/// BitConverter prints the bytes as hyphen-separated hex pairs, so { 0x1A, 0x2B } becomes
		/// "1A-2B".
		/// </summary>
		public override string ToString()
		{
			return string.Format("DecryptedMessage = {0}", BitConverter.ToString(this.DecryptedMessage));
		}
	}
}
