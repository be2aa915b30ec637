using System;
using System.Diagnostics;
using System.Linq;

using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
	/// <summary>
	/// Handling of	telegram payload bytes. Suited for UI binding and convenient conversion to raw bytes.
	/// </summary>
	public class DPTU16Z8Type
	{
		/// <summary>
		/// Constructs a new instance of DPTU16Z8Type.
		/// </summary>
		/// <param name="isReadDatapoint"></param>
		public DPTU16Z8Type(bool isReadDatapoint)
		{
			StatusCommand = new StatusCommand(isReadDatapoint);
		}

		/// <summary>
		/// Value
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public float Value { get; set; }

		/// <summary>
		/// StatusCommand
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public StatusCommand StatusCommand { get; set; }

		/// <summary>
		/// Summary
		/// </summary>
		/// <returns></returns>
		public override string ToString() => string.Format("V:{0} / CMD:{1}", Value, StatusCommand);
	}

	/// <summary>
	/// Abstract class representing a generic special Using to DPT [16, 8] UIntOValue%-Types (e.g. DPT_DoubleNibble, DPT_PropDataType, DPT_ControlStationMode, ... )
	/// </summary>
	public abstract class DPTU16Z8 : StructuredDPT<DPTU16Z8Type>
	{
		/// <summary>
		/// Container for supported IDs
		/// </summary>
		public static string[] AVAILABLE_IDS = new[]
		{
			"(DPT_SCLOMode)"
		  , "(DPT_ManufacturerCode)"
		  , "(DPT_ValueTempVar)"
		  , "(DPT_OverrideMode)"
		  , "(DPT_ControllerMode)"
		  , "(DPT_Version)"
		  , "(DPT_TariffNext)"
		  , "(DPT_PidExceptionType)"
		  , "(DPT_TariffActive)"
		  , "(DPT_PropDataType)"
		  , "(DPT_ControlStationMode)"
		  , "(DPT_LocationFlags)"
		  , "(DPT_OnOffAction)"
		  , "(DPT_TotalControlVoltageMax)"
		  , "(DPT_DataTypeSizeOf)"
		  , "(DPT_DataTypeSizeTo)"
		  , "20.1150", "HVACAirFlow_AbsZ", "HVACAirQual_Z", "DPST-5-1201", "29.1202.1", "205.600", "13.010", "14.002", "14.004", "14.005", "14.006", "14.007", "14.047", "14.057", "14.078", "203.101"
		};

		/// <summary>
		/// Minimum payload size
		/// </summary>
		private const int PAYLOADSIZE = 24;

		private bool _isReadDatapoint;

		private float Factor;

		private ValueLimit Limits;

		//ctors
		private DPTU16Z8()
		{
			// prevent call of this "implicitly declared" constructor
		}

		/// <summary>
		/// Constructs a new one
		/// </summary>
		/// <param name="id">DPT ID</param>
		/// <param name="name">DPT name</param>
		/// <param name="limits">Min/Max range</param>
		public DPTU16Z8(string id, string name, float factor, ValueLimit limits, bool isReadDatapoint = true)
		{
			// An unlisted ID only logs an error and returns, so the object exists with ID, Name,
			// Factor, Limits and Value left unset, and later calls must not assume they were
			// assigned.
			if (!AVAILABLE_IDS.Contains(id))
			{
				log.Error("Cannot construct DPT for ID: {0}", id);
				return;
			}

			ID = id;
			Name = name;

			Factor = factor;
			Limits = limits;

			// 3 * 8 + 5 is 29 bits, while GetData always returns four bytes.
			DataLengthInBits = 3 * 8 + 5;

			Value = new DPTU16Z8Type(isReadDatapoint);

			this._isReadDatapoint = isReadDatapoint;
		}

		/// <summary>
		/// Returns payload representation for underlaying value
		/// </summary>
		public override byte[] GetData()
		{
			var dataBytes = new byte[0];

			{
				// as we need big endian
				bool islittle = BitConverter.IsLittleEndian;

				// The value is scaled before conversion; Convert.ToUInt16 rounds to the nearest
				// integer and throws OverflowException when the scaled result is below 0 or above
				// 65535. For example, 12.5 with factor 10 gives 125.
				byte[] valueData = BitConverter.GetBytes(Convert.ToUInt16(this.GetValue().Value * Factor));
				// BitConverter uses the machine's byte order, so on little-endian hosts the bytes
				// are reversed to put the high byte first.
				if (islittle)
				{
					Array.Reverse(valueData);
				}

				dataBytes = new byte[4];
				// Byte 0 stays zero and the value fills bytes 1 and 2, high byte first. For
				// example, 300 (0x012C) becomes 00 01 2C, followed by the status byte.
				Array.Copy(valueData, 0, dataBytes, 1, 2);

				// status value
				dataBytes[3] = this.GetValue().StatusCommand.ToByte();
			}

			return dataBytes;
		}

		/// <summary>
		/// Inverse of GetData: value from bytes 1-2 (divided by the factor), status byte 3.
		/// </summary>
		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			var value = new DPTU16Z8Type(_isReadDatapoint) { Value = payload.DecodeUInt16(1) / Factor };
			value.StatusCommand = StatusCommand.FromByte(_isReadDatapoint, payload[3]);
			return SetValue(value);
		}

		/// <summary>
		/// Compares given value with the internal defined one
		/// </summary>
		override internal bool ValidateValue(DPTU16Z8Type aValue)
		{
			// Both bounds are inclusive and are compared against the unscaled Value, not the
			// factor-scaled payload number.
			return aValue.Value >= Limits.MinValue && aValue.Value <= Limits.MaxValue;
		}

		//
		// private parts
		//

		private static readonly LogManagerFactory log = LogManager.GetLogger<DPTU16Z8>();
	}
}
