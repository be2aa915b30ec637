/*
 * Wraps a routing datagram whose body after the header is decoded as an LDataService frame. The
 * header check decides whether any object is returned. A body that fails to decode still gives an
 * object, but with LDataService left null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;

namespace TaldaLor.IP.Interface.Indications
{
	public class RoutingIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<RoutingIndication>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LDataService _lDataService;

		public LDataService LDataService { get => _lDataService; set => _lDataService = value; }

		public RoutingIndication(byte[] data) : base(data)
		{ }

		/// <summary>
		/// Returns null only for empty input or a bad header. Callers must therefore check
		/// LDataService as well as the result.
		/// </summary>
		public static RoutingIndication TryParse(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				_log.Error("Invalid data");
				return null;
			}

			var indication = new RoutingIndication(data);
			var payloadStart = 0;

			payloadStart = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.Routing, ResultKind.RoutingIndication);

			bool headerInvalid = payloadStart == -1;
			if (headerInvalid)
			{
				_log.Warn("Unknown communication indication length {0}", BitConverter.ToString(data));
				return null;
			}

			try
			{
				// Skip and ToArray copy everything after the header into a new array, so the
				// decoder sees the frame starting at index 0.
				indication.LDataService = LDataService.Decode(data.Skip(payloadStart).ToArray());
			}
			catch (Exception)
			{
				_log.Warn("Unable to parse {0}", BitConverter.ToString(data.Skip(payloadStart).ToArray()));
				// Clears the property after a decode failure, so a partly decoded frame is not
				// exposed.
				indication.LDataService = null;
			}

			return indication;
		}

		public override string ToString()
		{
			string iRoutingIndication = $"RoutingIndication: Raw [{BitConverter.ToString(IndicationData)}]";
			return iRoutingIndication;
		}
	}
}
