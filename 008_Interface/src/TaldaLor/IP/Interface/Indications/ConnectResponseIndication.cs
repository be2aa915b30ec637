/*
 * Turns a raw connect response frame into a ConnectResponseIndication carrying the channel ID, the
 * status, the response endpoint and the response data. TryParse rejects null or empty input,
 * checks the header through IndicationHelper.CheckResponseHeader, and then reads two fixed bytes.
 * After those come up to two length-prefixed blocks, sent in fixed order to
 * HostProtocolAddressInformation.Decode and ConnectionResponseParser.Parse. ResponseEndpoint and
 * the constructor are internal, so only this assembly builds or reads them, but ToString still
 * prints the endpoint under data-endpoint labels.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.IP.Interface.Indications
{
	public class ConnectResponseIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<ConnectResponseIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _communicationChannelID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectResponseStatus _status;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HostProtocolAddressInformation _responseEndpoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionResponseData _connectionResponseData;

		public byte CommunicationChannelID
		{
			get { return _communicationChannelID; }
			set { _communicationChannelID = value; }
		}

		public ConnectResponseStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		internal HostProtocolAddressInformation ResponseEndpoint
		{
			get { return _responseEndpoint; }
			set { _responseEndpoint = value; }
		}

		public ConnectionResponseData ConnectionResponseData
		{
			get { return _connectionResponseData; }
			set { _connectionResponseData = value; }
		}

		internal ConnectResponseIndication(byte[] data)
			: base(data)
		{
		}

		/// <summary>
		/// Returns null for null, empty, wrong-header or truncated input. Trailing blocks that are
		/// absent leave ResponseEndpoint or ConnectionResponseData null.
		/// </summary>
		public static ConnectResponseIndication TryParse(byte[] data)
		{
			int index = 0, lenght = 0x0;
			bool headerInvalid = false, hasEndpoint = false;

			if (data == null || data.Length == 0)
			{
				_log.Error("Unknown ConnectResponseIndication message.");
				return null;
			}

			ConnectResponseIndication cr = new ConnectResponseIndication(data);

			index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.ConnectResponse);
			headerInvalid = index == -1;
			if (headerInvalid)
			{
				_log.Warn("Wrong ConnectResponseIndication header received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			// The channel ID and status bytes are mandatory, so at least two bytes must follow the
			// header. With the header ending at offset 6, an 8-byte frame passes and a 7-byte
			// frame is logged as truncated.
			if (index + 2 > data.Length)
			{
				_log.Warn("Truncated ConnectResponseIndication received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			cr.CommunicationChannelID = data[index++];
			// The status byte is cast straight to the enum, so a value with no named member is
			// kept as its number rather than refused.
			cr.Status = (ConnectResponseStatus)data[index++];

			hasEndpoint = index < data.Length;
			// The endpoint block must precede the response data, because both are read from the
			// running index. Its first byte is its total length, counting that byte itself.
			if (hasEndpoint)
			{
				lenght = data[index];
				cr.ResponseEndpoint = HostProtocolAddressInformation.Decode(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			if (index < data.Length)
			{
				lenght = data[index];
				cr.ConnectionResponseData = ConnectionResponseParser.Parse(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			return cr;
		}

		public override string ToString()
		{
			return string.Format("ConnectResponseIndication - CommunicationChannelID: {0}, Status: {1}, DataEndpointIPAddress: {2}, DataEndpointPort: {3}, {4}",
							CommunicationChannelID,
							Status,
							ResponseEndpoint != null ? ResponseEndpoint.IPAddress : null,
							ResponseEndpoint != null ? ResponseEndpoint.PortNumber : 0,
							ConnectionResponseData);
		}
	}
}
