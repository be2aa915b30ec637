/*
 * Parses a raw connection state response into a ConnectionStateResponseIndication with the channel
 * ID and the status it reports. TryParse rejects null or empty input, checks the header with
 * IndicationHelper.CheckResponseHeader, and then reads exactly the two bytes that follow. Any
 * further bytes in the frame are ignored. The constructor is internal, so only this assembly
 * creates instances.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;
using System.Diagnostics;

namespace TaldaLor.IP.Interface.Indications
{
	public class ConnectionStateResponseIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<ConnectionStateResponseIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _communicationChannelID;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionStateResponseStatus _status;

		public byte CommunicationChannelID
		{
			get { return _communicationChannelID; }
			set { _communicationChannelID = value; }
		}

		public ConnectionStateResponseStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		internal ConnectionStateResponseIndication(byte[] data)
			: base(data)
		{
		}

		public static ConnectionStateResponseIndication TryParse(byte[] data)
		{
			int index = 0;
			bool headerInvalid = false;

			if (data == null || data.Length == 0)
			{
				_log.Error("Unknown ConnectionStateResponseIndication message.");
				return null;
			}

			ConnectionStateResponseIndication css = new ConnectionStateResponseIndication(data);

			index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.ConnectionStateResponse);
			headerInvalid = index == -1;
			if (headerInvalid)
			{
				_log.Warn("Wrong ConnectionStateResponseIndication header received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			// Both body bytes are required. With the header ending at offset 6, a 7-byte frame is
			// logged as truncated and yields null, while a frame of 8 or more bytes parses.
			if (index + 2 > data.Length)
			{
				_log.Warn("Truncated ConnectionStateResponseIndication received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			css.CommunicationChannelID = data[index++];
			// The status byte is cast without a range check, so unlisted values survive as plain
			// numbers, both in Status and in ToString.
			css.Status = (ConnectionStateResponseStatus)data[index++];

			return css;
		}

		public override string ToString()
		{
			return string.Format("ConnectionStateResponseIndication - CommunicationChannelID: {0}, Status: {1}.",
									CommunicationChannelID,
									Status);
		}
	}
}
