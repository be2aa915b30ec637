/*
 * Message with no data, encoded as "<||>ShowApplicationMessage" by the base class.
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class ShowApplicationMessage:BaseMessage {
        public static string name = nameof(ShowApplicationMessage);

		public override string GetName() {
			return name;
		}
	}
}
