/*
 * Turns a raw datagram into a typed indication object. TryParse checks the fixed header: header
 * length, protocol code, service family, sub-type and a big-endian total length. It then sends the
 * whole array to a family-specific helper, which picks a concrete indication type from the
 * sub-type byte and calls its TryParse. Every rejection along the way logs a message and returns
 * null, so callers only have to check for null.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Indications.Interconnection;
using ServiceType = TaldaLor.IP.Interface.ProtocolData.ServiceFamily.ServiceType;

namespace TaldaLor.IP.Interface.Indications
{
	/// <summary>
	/// Has no instance state: every member is static and the logger is shared across all calls.
	/// </summary>
	public class IndicationParser
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<IndicationParser>();

		/// <summary>
		/// Returns null for a missing, short or inconsistent header, an unknown family or an
		/// unknown sub-type. Otherwise it returns whatever the chosen type's own TryParse produces.
		/// </summary>
		public static BaseIndication TryParse(byte[] data)
		{
			BaseIndication indication = null;
			int payloadStart = 0;
			if (data == null)
			{
				_log.Info("No datagram within request");
				return indication;
			}

			// Four bytes is the least that holds header length, protocol code, family and
			// sub-type, so the fixed indexes below stay in range.
			if (data.Length < 4)
			{
				_log.Warn("Datagramm insufficient length {0}", data.Length);
				return null;
			}

			// The first byte is the header length, so the bytes from index 4 up to it hold the
			// total length. A header length larger than the array cannot be read and is rejected.
			int datagramLen = data[payloadStart];
			if (datagramLen > data.Length)
			{
				_log.Warn("Datagramm insufficient length {0}", data.Length);
				return null;
			}
			payloadStart += 1;
			bool versionMismatch = data[payloadStart] != Constants.TunnelLayerCode;
			if (versionMismatch)
			{
				_log.Warn("Unsupported protocol version {0}", data[payloadStart]);
				return null;
			}
			payloadStart += 1;
			// Bytes 2 and 3 are the family and the sub-type. Their meaning as an enum depends on
			// the family, which is why the sub-type is cast differently in each branch below.
			ServiceType svcFamilyVersion = (ServiceType)data[payloadStart++];
			byte busType = data[payloadStart++];
			int dataOffset = 0;
			// Assembles the total length big-endian. With header length 6 and bytes 4 and 5 equal
			// to 0x00 and 0x0E, the result is 14. With header length 4 or less the loop does not
			// run and the result stays 0.
			while (payloadStart < datagramLen)
			{
				dataOffset <<= 8;
				dataOffset |= data[payloadStart++];
			}
			// The declared total must equal the array length exactly, so both truncated and padded
			// datagrams fail here. A zero result from a short header also fails, because the array
			// holds at least four bytes.
			if (dataOffset != data.Length)
			{
				_log.Warn("Datagramm insufficient length {0}", dataOffset);
				return null;
			}
			// Each helper receives the full array rather than an offset, and the concrete TryParse
			// methods check the header again themselves.
			switch (svcFamilyVersion)
			{
				case ServiceType.Core:
					indication = ParseCoreIndication((CodeKind)busType, data);
					break;
				case ServiceType.DeviceManagement:
					indication = ParseDeviceConfigIndication((ModeKind)busType, data);
					break;
				case ServiceType.Tunnelling:
					indication = ParseTunnelingIndication((LevelKind)busType, data);
					break;
				case ServiceType.Routing:
					indication = ParseRoutingIndication((ResultKind)busType, data);
					break;
				case ServiceType.BelriniaIpRouter:
					indication = ParseInterconnectionIndication((StatusKind)busType, data);
					break;
				// An unlisted family only logs, so indication is still null when it is returned.
				default:
					_log.Warn("Invalid service family type {0}", svcFamilyVersion);
					break;
			}
			return indication;
		}

		/// <summary>
		/// Each helper maps the sub-type to one concrete parser. Any value it does not list falls
		/// through, logs a warning and yields null.
		/// </summary>
		private static BaseIndication ParseCoreIndication(CodeKind indexList, byte[] data)
		{
			switch (indexList)
			{
				case CodeKind.SearchRequest:
					return SearchRequestIndication.TryParse(data);
				case CodeKind.SearchResponse:
					return SearchResponseIndication.TryParse(data);
				case CodeKind.DescriptionRequest:
					return DescriptionRequestIndication.TryParse(data);
				case CodeKind.DescriptionResponse:
					return DescriptionResponseIndication.TryParse(data);
				case CodeKind.ConnectRequest:
					return ConnectRequestIndication.TryParse(data);
				case CodeKind.ConnectResponse:
					return ConnectResponseIndication.TryParse(data);
				case CodeKind.ConnectionStateRequest:
					return ConnectionStateRequestIndication.TryParse(data);
				case CodeKind.ConnectionStateResponse:
					return ConnectionStateResponseIndication.TryParse(data);
				case CodeKind.DisconnectRequest:
					return DisconnectRequestIndication.TryParse(data);
				case CodeKind.DisconnectResponse:
					return DisconnectResponseIndication.TryParse(data);
			}
			_log.Warn("Unknown core index {0}", indexList);
			return null;
		}

		private static BaseIndication ParseDeviceConfigIndication(ModeKind indexList, byte[] data)
		{
			switch (indexList)
			{
				case ModeKind.DeviceConfigurationRequest:
					return DeviceConfigurationRequestIndication.TryParse(data);
				case ModeKind.DeviceConfigurationAck:
					return DeviceConfigurationAckIndication.TryParse(data);
			}
			_log.Warn("Unknown configuration index {0}", indexList);
			return null;
		}

		private static BaseIndication ParseTunnelingIndication(LevelKind indexList, byte[] data)
		{
			switch (indexList)
			{
				case LevelKind.TunnellingRequest:
					return TunnellingRequestIndication.TryParse(data);
				case LevelKind.TunnellingAck:
					return TunnellingAckIndication.TryParse(data);
			}
			_log.Warn("Unknown tunneling index {0}", indexList);
			return null;
		}

		private static BaseIndication ParseRoutingIndication(ResultKind indexList, byte[] data)
		{
			switch (indexList)
			{
				case ResultKind.RoutingIndication:
					return RoutingIndication.TryParse(data);
				case ResultKind.RoutingLostMessage:
					return DeviceConfigurationIndication.TryParse(data);
				case ResultKind.RoutingBusy:
					return RoutingBusyIndication.TryParse(data);
			}
			_log.Warn("Unknown routing index {0}", indexList);
			return null;
		}

		private static BaseIndication ParseInterconnectionIndication(StatusKind indexList, byte[] data)
		{
			switch (indexList)
			{
				case StatusKind.ConnectedRouterTest:
					return ConnectedRouterTestIndication.TryParse(data);
				case StatusKind.ConnectedRouterTelegram:
					return ConnectedRouterTelegramIndication.TryParse(data);
				case StatusKind.ConnectedRouterSynchronizeRequest:
					return ConnectedRouterSynchronizeRequestIndication.TryParse(data);
				case StatusKind.ConnectedRouterStatus:
					return ConnectedRouterStatusIndication.TryParse(data);
				case StatusKind.ConnectedRouterDelete:
					return ConnectedRouterDeleteIndication.TryParse(data);
			}
			_log.Warn("Unknown interconnection index {0}", indexList);
			return null;
		}
	}
}
