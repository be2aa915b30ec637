/*
 * Parses a raw connect request frame into a ConnectRequestIndication, filling its two endpoints
 * and its request information from the body. TryParse first rejects null or empty input. It then
 * has IndicationHelper.CheckResponseHeader verify the header against the core service type and the
 * connect-request code; a valid header yields the offset where the body starts. The body is read
 * as up to three consecutive length-prefixed blocks, and each block goes to its own decoder.
 * Blocks missing at the end leave their properties null, and ToString prints those as a null
 * address and port 0.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.IP.Interface.Indications
{
	public class ConnectRequestIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<ConnectRequestIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HostProtocolAddressInformation _controlEndpoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HostProtocolAddressInformation _dataEndpoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionRequestInformation _connectionRequestInformation;

		public HostProtocolAddressInformation ControlEndpoint
		{
			get { return _controlEndpoint; }
			set { _controlEndpoint = value; }
		}

		public HostProtocolAddressInformation DataEndpoint
		{
			get { return _dataEndpoint; }
			set { _dataEndpoint = value; }
		}

		public ConnectionRequestInformation ConnectionRequestInformation
		{
			get { return _connectionRequestInformation; }
			set { _connectionRequestInformation = value; }
		}

		public ConnectRequestIndication(byte[] data)
			: base(data)
		{
		}

		/// <summary>
		/// Returns null for null, empty or wrong-header input. Otherwise it returns an instance
		/// even when the body is short or absent, so callers must expect null properties.
		/// </summary>
		public static ConnectRequestIndication TryParse(byte[] data)
		{
			int index = 0;
			bool headerInvalid = false;

			if (data == null || data.Length == 0)
			{
				_log.Error("Unknown ConnectRequestIndication message.");
				return null;
			}

			ConnectRequestIndication cr = new ConnectRequestIndication(data);

			index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.ConnectRequest);
			headerInvalid = index == -1;
			if (headerInvalid)
			{
				_log.Warn("Wrong ConnectRequestIndication header received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			int lenght = 0;

			// Each block begins with its own length byte, and that byte counts toward the length.
			// For example, with the body at offset 6 and data[6] = 8, bytes 6 to 13 go to Decode
			// and index moves to 14, where the next block's length byte is read. Take stops at the
			// array end, so a block that runs past the frame is passed on cut short rather than
			// rejected.
			if (index < data.Length)
			{
				lenght = data[index];
				cr.ControlEndpoint = HostProtocolAddressInformation.Decode(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			if (index < data.Length)
			{
				lenght = data[index];
				cr.DataEndpoint = HostProtocolAddressInformation.Decode(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			if (index < data.Length)
			{
				lenght = data[index];
				cr.ConnectionRequestInformation = ConnectionRequestInformationReader.Decode(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			return cr;
		}

		public override string ToString()
		{
			return string.Format("ConnectRequestIndication - ControlEndpointIPAddress: {0}, ControlEndpointPort: {1}, DataEndpointIPAddress: {2}, DataEndpointPort: {3}, {4}",
								ControlEndpoint != null ? ControlEndpoint.IPAddress : null,
								ControlEndpoint != null ? ControlEndpoint.PortNumber : 0,
								DataEndpoint != null ? DataEndpoint.IPAddress : null,
								DataEndpoint != null ? DataEndpoint.PortNumber : 0,
								ConnectionRequestInformation);
		}
	}
}
