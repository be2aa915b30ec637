/*
 * Reports whether the router is running as a single bool, sent as a serialized payload after the
 * name and deserialized by MessageParser.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	public class IpRouterStateMessage : BaseMessage {
        public static string name = nameof(IpRouterStateMessage);

		bool _isRunning;
		public bool IsRunning
		{
			get { return _isRunning; }
			set { _isRunning = value; }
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
			sb.Append(ObjectSerializer.SerializeObject<IpRouterStateMessage>(this));
			return sb.ToString();
		}

		public override string ToString() {
			// The bool prints as True or False, for example "IpRouterStateMessage: IpRouterState:
			// True".
			return $"{nameof(IpRouterStateMessage)}: IpRouterState: {IsRunning}";
		}
	}
}
