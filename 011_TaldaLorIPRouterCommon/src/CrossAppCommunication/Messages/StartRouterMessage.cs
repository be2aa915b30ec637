/*
 * Command message with no data, whose whole encoding is the frame plus its name.
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class StartRouterMessage:BaseMessage {
        public static string name = nameof(StartRouterMessage);

		public override string GetName() {
			return name;
		}
	}
}
