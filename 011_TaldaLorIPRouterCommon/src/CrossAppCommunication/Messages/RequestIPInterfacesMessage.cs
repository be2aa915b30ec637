/*
 * Request with no data of its own whose encoded form still carries a serialized payload, so
 * MessageParser deserializes it rather than constructing it.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class RequestIPInterfacesMessage : BaseMessage {
        public static string name = nameof(RequestIPInterfacesMessage);

		public override string GetName() {
			return name;
		}

		public override string EncodeMessage()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(startMessageIndicatior);
			sb.Append(messageSeperator);
			sb.Append(GetName());
			sb.Append(messageSeperator);
			// Without this payload, MessageParser would read a missing third piece for this name.
			sb.Append(ObjectSerializer.SerializeObject<RequestIPInterfacesMessage>(this));
			return sb.ToString();
		}

		public override string ToString() {
			return $"{nameof(RequestIPInterfacesMessage)}";
		}
	}
}
