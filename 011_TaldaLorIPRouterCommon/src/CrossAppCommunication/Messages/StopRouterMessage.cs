/*
 * Command message with no data; MessageParser recreates it with new from the name alone.
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class StopRouterMessage:BaseMessage {
        public static string name = nameof(StopRouterMessage);

		public override string GetName() {
			return name;
		}
	}
}
