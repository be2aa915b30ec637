/*
 * Carries a ConnectionState object in a serialized payload after the name, and MessageParser
 * rebuilds the whole message by deserializing that payload.
 */
using TaldaLor.IP.Router.Common.Model;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
	public class KnxConnectionStateMessage:BaseMessage
	{
        public static string name = nameof(KnxConnectionStateMessage);

        public override string GetName() 
        {
            return name;
        }
		
		ConnectionState _connectionState;
		public ConnectionState ConnectionState
		{
			get { return _connectionState; }
			set { _connectionState = value; }
		}

		/// <summary>
		/// Uses the same frame as the other messages with data: indicator, separator, name,
		/// separator, serialized object.
		/// </summary>
		public override string EncodeMessage()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(startMessageIndicatior);
			sb.Append(messageSeperator);
			sb.Append(GetName());
			sb.Append(messageSeperator);
			sb.Append(ObjectSerializer.SerializeObject<KnxConnectionStateMessage>(this));
			return sb.ToString();
		}

		public override string ToString() {
			// Shows two members of ConnectionState, State and CableState, with the latter labelled
			// KnxIpStatus.
			return $"{nameof(KnxConnectionStateMessage)}: ConnectionState: {ConnectionState.State}, KnxIpStatus: {ConnectionState.CableState}";
		}
	}
}
