/*
 * Decodes a routing-busy datagram into a device state, a wait time and two trailing bytes, while
 * keeping the raw bytes on the base class. TryParse validates the header through IndicationHelper,
 * then reads a fixed six-byte structure. Any read past the end of the array is caught and turns
 * into null.
 */
using System;
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.IP.Interface.Indications
{
	public class RoutingBusyIndication : BaseIndication
	{
		private static readonly LogManagerFactory _log = LogManager.GetLogger<RoutingBusyIndication>();
		/// <summary>
		/// fixed length of the busy information structure in Byte
		/// </summary>
		private const byte cIndicationLen = 6;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _deviceState;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _waitTime;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] _serviceOrFilterInformation;

		public byte DeviceState { get => _deviceState; set => _deviceState = value; }
		public ushort WaitTime { get => _waitTime; set => _waitTime = value; }
		/// <summary>
		/// Holds the two bytes that follow the wait time. Its value is a fresh array filled by
		/// TryParse.
		/// </summary>
		internal byte[] Payload { get => _serviceOrFilterInformation; set => _serviceOrFilterInformation = value; }

		internal RoutingBusyIndication(byte[] data) : base(data)
		{ }

		public static RoutingBusyIndication TryParse(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				_log.Error("Invalid data");
				return null;
			}

			var indication = new RoutingBusyIndication(data);
			var payloadStart = 0;
			// CheckResponseHeader gives -1 for a header that is not a routing-busy datagram.
			// Otherwise it gives the index where the structure begins.
			payloadStart = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.Routing, ResultKind.RoutingBusy);
			bool headerInvalid = payloadStart == -1;
			if (headerInvalid)
			{
				_log.Warn("Invalid indication header {0}", BitConverter.ToString(data));
				return null;
			}
			try
			{
				// The structure's length byte counts itself: 1 length + 1 state + 2 wait time + 2
				// trailing bytes = 6.
				bool tmp = data[payloadStart++] == cIndicationLen;

				// Indication length found
				if (!tmp)
				{
					_log.Warn("Unknown communication indication length {0}", BitConverter.ToString(data));
					return null;
				}
				// Device State
				indication.DeviceState = data[payloadStart++];
				// Wait Time
				indication.WaitTime = data.DecodeUInt16(payloadStart);
				// Steps past the two bytes that DecodeUInt16 consumed, so the copy starts at the
				// trailing field.
				payloadStart += 2;
				// Control Filed
				indication.Payload = new byte[2];
				// When fewer than two bytes remain, this or the earlier indexing throws. The catch
				// below then returns null instead of a half-filled object.
				Array.Copy(data, payloadStart, indication.Payload, 0, 2);
			}
			catch (Exception)
			{
				_log.Warn("Unable to parse {0}", BitConverter.ToString(data));
				return null;
			}

			return indication;
		}

		public override string ToString()
		{
			// Only the raw bytes are printed, not the decoded fields.
			string remoteServiceIndication = $"RoutingBusyIndication: Raw [{BitConverter.ToString(IndicationData)}]";
			return remoteServiceIndication;
		}
	}
}
