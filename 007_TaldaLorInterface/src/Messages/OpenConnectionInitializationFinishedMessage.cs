/*
 * Message reporting whether initialization of an opened connection succeeded; the flag is fixed at
 * construction and shown by ToString.
 */
namespace TaldaLor.Interface.Messages
{
	public class OpenConnectionInitializationFinishedMessage : BaseMessage
	{
		public bool Success
		{
			get
			{
				return this.success;
			}
		}

		public OpenConnectionInitializationFinishedMessage(bool success)
		{
			this.success = success;
		}

		public override string ToString()
		{
			return string.Format("Success = {0}", this.success);
		}

		private bool success;
	}
}
