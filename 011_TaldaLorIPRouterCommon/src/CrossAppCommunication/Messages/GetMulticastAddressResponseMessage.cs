/*
 * Carries one address string, IpAddresse, in a serialized payload after the name, and
 * MessageParser deserializes it back into this type.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class GetMulticastAddressResponseMessage : BaseMessage
	{
        public static string name = nameof(GetMulticastAddressResponseMessage);

		string _ipAddresse;
		public string IpAddresse
		{
			get { return _ipAddresse; }
			set { _ipAddresse = value; }
		}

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
			// The payload is whatever ObjectSerializer produces for this object, and the parser
			// passes only the third split piece to DeserializeObject.
			sb.Append(ObjectSerializer.SerializeObject<GetMulticastAddressResponseMessage>(this));
			return sb.ToString();
		}

		public override string ToString() {
			return $"{nameof(GetMulticastAddressResponseMessage)}: IPAddresse: {IpAddresse}";
		}
	}
}
