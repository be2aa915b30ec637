/*
 * Message reporting a connection state; State has a public setter, so its value can change after
 * construction.
 */
using TaldaLor.Interface.Connection;
namespace TaldaLor.Interface.Messages
{
	public class ServerKnxStatusMessage : BaseMessage
	{
		public ConnectionState State { get; set; }

		public ServerKnxStatusMessage(ConnectionState state)
		{
			State = state;
		}

		public override string ToString()
		{
			return string.Format("State = {0}", this.State);
		}
	}
}
