/*
 * Request message with no data; its encoded form is just the frame and the name
 * "GetIpRouterStateMessage".
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class GetIpRouterStateMessage:BaseMessage {
        public static string name = nameof(GetIpRouterStateMessage);

		public override string GetName() {
			return name;
		}
		public override string ToString() {
			return $"{nameof(GetIpRouterStateMessage)}";
		}
	}
}
