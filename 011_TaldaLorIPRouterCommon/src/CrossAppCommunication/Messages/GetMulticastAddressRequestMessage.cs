/*
 * Request message with no fields of its own that still appends a serialized payload, which
 * MessageParser deserializes instead of constructing a fresh instance.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class GetMulticastAddressRequestMessage:BaseMessage {
        public static string name = nameof(GetMulticastAddressRequestMessage);

		public override string GetName() {
			return name;
		}
		public override string EncodeMessage()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(startMessageIndicatior);
			sb.Append(messageSeperator);
			sb.Append(GetName());
			// The second separator is needed because the parser reads the payload from the third
			// piece of its split.
			sb.Append(messageSeperator);
			sb.Append(ObjectSerializer.SerializeObject<GetMulticastAddressRequestMessage>(this));
			return sb.ToString();
		}
		public override string ToString() {
			return $"{nameof(GetMulticastAddressRequestMessage)}";
		}

	}
}
