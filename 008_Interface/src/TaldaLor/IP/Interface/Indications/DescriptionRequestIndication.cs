/*
 * Decodes a raw description request into a DescriptionRequestIndication whose only payload is the
 * requester's control endpoint. TryParse rejects null or empty input and checks the header through
 * IndicationHelper.CheckResponseHeader. If any bytes follow the header, it decodes one
 * length-prefixed block from them.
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
	public class DescriptionRequestIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<DescriptionRequestIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HostProtocolAddressInformation _controlEndpoint;

		public HostProtocolAddressInformation ControlEndpoint
		{
			get { return _controlEndpoint; }
			set { _controlEndpoint = value; }
		}

		public DescriptionRequestIndication(byte[] data)
			: base(data)
		{
		}

		public static DescriptionRequestIndication TryParse(byte[] data)
		{
			int index = 0, lenght = 0;
			bool headerInvalid = false;

			if (data == null || data.Length == 0)
			{
				_log.Error("Unknown DescriptionRequestIndication message.");
				return null;
			}

			DescriptionRequestIndication drq = new DescriptionRequestIndication(data);

			index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.DescriptionRequest);
			headerInvalid = index == -1;
			if (headerInvalid)
			{
				_log.Warn("Wrong DescriptionRequestIndication header received '{0}'.", BitConverter.ToString(data));
				return null;
			}

			// A frame with nothing after the header is still accepted and leaves ControlEndpoint
			// null, which ToString prints as a null address and port 0. The block length is read
			// from its own first byte and includes it, so data[6] = 8 hands bytes 6 to 13 to
			// Decode.
			if (index < data.Length)
			{
				lenght = data[index];
				drq.ControlEndpoint = HostProtocolAddressInformation.Decode(data.Skip(index).Take(lenght).ToArray());
				index += lenght;
			}

			return drq;
		}

		public override string ToString()
		{
			return string.Format("DescriptionRequestIndication - ControlEndpointIPAddress: {0}, ControlEndpointPort: {1}.",
								ControlEndpoint != null ? ControlEndpoint.IPAddress : null,
								ControlEndpoint != null ? ControlEndpoint.PortNumber : 0);
		}
	}
}
