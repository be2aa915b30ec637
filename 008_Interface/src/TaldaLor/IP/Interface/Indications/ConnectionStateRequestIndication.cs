/*
 * Decodes a raw connection state request into a ConnectionStateRequestIndication holding the
 * communication channel ID and, when present, the sender's control endpoint. TryParse rejects null
 * or empty input and checks the header through IndicationHelper.CheckResponseHeader. It then
 * requires at least one body byte and reads the channel ID from it. An optional length-prefixed
 * endpoint block follows, two bytes past the header.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.IP.Interface.Indications
{
	public class ConnectionStateRequestIndication: BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<ConnectionStateRequestIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _communicationChannelID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HostProtocolAddressInformation _controlEndpoint;

		public byte CommunicationChannelID
		{
			get { return _communicationChannelID; }
			set { _communicationChannelID = value; }
		}

		public HostProtocolAddressInformation ControlEndpoint
		{
			get { return _controlEndpoint; }
			set { _controlEndpoint = value; }
		}

		public ConnectionStateRequestIndication(byte[] data)
			: base(data)
		{
		}

		public static ConnectionStateRequestIndication TryParse(byte[] data)
		{
			int index = 0, hpaiLenght = 0;
			bool headerInvalid = false, hpaiSelected = false;

			if (data == null || data.Length == 0)
			{
				_log.Error("Unknown Indication message.");
				return null;
			}

			ConnectionStateRequestIndication csr = new ConnectionStateRequestIndication(data);

			index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.ConnectionStateRequest);
			headerInvalid = index == -1;
			if (headerInvalid)
			{
				_log.Warn("Wrong Indication header received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			// Only the channel ID byte is required. A frame that ends right after it still parses,
			// with ControlEndpoint left null.
			if (index >= data.Length)
			{
				_log.Warn("Truncated Indication received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			csr.CommunicationChannelID = data[index++];
			// The byte after the channel ID is skipped without being read. With the header ending
			// at offset 6, the channel ID is data[6] and the endpoint length byte is data[8].
			index++;
			hpaiSelected = index < data.Length;
			if (hpaiSelected)
			{
				// The length byte counts itself, so the whole block including that byte goes to
				// Decode. A block longer than what remains is handed over cut short.
				hpaiLenght = data[index];
				csr.ControlEndpoint = HostProtocolAddressInformation.Decode(data.Skip(index).Take(hpaiLenght).ToArray());
				index += hpaiLenght;
			}

			return csr;
		}

		public override string ToString()
		{
			return string.Format("ConnectionStateRequestIndication - CommunicationChannelID: {0}, ControlEndpointIPAddress: {1}, ControlEndpointPort: {2}.",
									CommunicationChannelID,
									ControlEndpoint != null ? ControlEndpoint.IPAddress : null,
									ControlEndpoint != null ? ControlEndpoint.PortNumber : 0);
		}
	}
}
