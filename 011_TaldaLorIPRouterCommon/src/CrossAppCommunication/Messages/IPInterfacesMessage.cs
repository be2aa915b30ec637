/*
 * Carries a list of IPInterface objects, encoded as frame, name, separator and serialized payload,
 * and rebuilt by MessageParser through deserialization.
 */
using TaldaLor.IP.Router.Common.Model;
using System.Collections.Generic;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class IPInterfacesMessage : BaseMessage {
        public static string name = nameof(IPInterfacesMessage);

		List<IPInterface> _ipInterfaces;
		public List<IPInterface> IpInterfaces
		{
			get { return _ipInterfaces; }
			set { _ipInterfaces = value; }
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
			sb.Append(ObjectSerializer.SerializeObject<IPInterfacesMessage>(this));
			return sb.ToString();
		}
		public override string ToString() {
			// Joins each interface's ToString with "; ", so two interfaces give
			// "IPInterfacesMessage: X; Y" and an empty list leaves only "IPInterfacesMessage: ".
			return $"{nameof(IPInterfacesMessage)}: {string.Join("; ", IpInterfaces)}";
		}
	}
}
