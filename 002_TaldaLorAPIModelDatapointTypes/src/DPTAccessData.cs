using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.API.Model;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.DatapointTypes;

namespace TaldaLor.API.Model.DatapointTypes {

	/// <summary>
	/// Packs each digit into a 4-bit nibble, two per byte, and the flags and index into the last
	/// byte.
	/// </summary>
	public class DPTAccessData : StructuredDPT<DPTAccessDataType> {
		private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTAccessData>();

		private const Int32 D1Shift = 32;
		private const Int16 D1Mask = 0;
		private const Int32 D2Shift = 9;
		private const Int16 D2Mask = 0;
		private const Int32 D3Shift = 15;
		

		public DPTAccessData() {
			ID = "7.001";
			Name = "DPT_PulseCounter";
			DataLengthInBits = 48;
			Value = new DPTAccessDataType();
		}

		public override byte[] GetData() {
			// Byte 0 is always zero, which is what HandleTelegram requires when reading it back.
			byte[] databytes = new byte[5];
			var value = GetValue();
			databytes[0] = (byte)(0);
			// The higher-numbered digit goes in the high nibble, e.g. D2=3 and D1=7 give 0x37.
			databytes[1] = (byte)((value.D6 << 4) | (value.D5));
			databytes[2] = (byte)((value.D4 << 4) | (value.D3));
			databytes[3] = (byte)((value.D2 << 4) | value.D1);
			// The four shifts put DetectionError in bit 7, Permission in 6, ReadDirection in 5,
			// Encryption in 4 and Index in bits 3-0; all flags set with Index 5 gives 0xF5.
			databytes[4] = (byte)(value.DetectionError);
			databytes[4] = (byte) (databytes[4] << 1 | (byte)(value.Permission));
			databytes[4] = (byte)((databytes[4] << 1) | (byte)value.ReadDirection);
			databytes[4] = (byte)(databytes[4] << 1 | (byte)(value.Encryption));
			databytes[4] = (byte)(databytes[4] << 4 | value.Index);

			return databytes;
		}

		public override Boolean HandleTelegram(Byte[] payload) {
			// Checking the length first keeps the fixed indexes below within bounds.
			if(payload.Length != GetDataLength()) {
				Logger.Warn("Received {0} data bytes but expected is {1}", payload.Length, GetDataLength());
				return false;
			}
			// A non-zero first byte is rejected before anything is decoded.
			if(payload[0] > 0) {
				Logger.Warn("Received unsupported value {0} in byte #{1}", payload[0], 0);
				return false;
			}
			var data = new DPTAccessDataType();
			data.D6 = (payload[1] >> 4);
			data.D5 = (payload[1] & 15);
			data.D4 = (payload[2] >> 4);
			data.D3 = (payload[2] & 15);
			data.D2 = (payload[3] >> 4);
			data.D1 = (payload[3] & 15);
			data.DetectionError = (DetectionError)((payload[4] >> 7) & 1);
			data.Permission = (Permission)((payload[4] >> 6) & 1);
			data.ReadDirection = (ReadDirection)((payload[4] >> 5) & 1);
			data.Encryption = (Encryption)((payload[4] >> 4) & 1);
			data.Index = (payload[4] & 15);
			// Nibbles can reach 15, so a digit above 9 fails here and the value is left unchanged.
			bool success = SetValue(data);
			return success;
		}

		/// <summary>
		/// Each digit must be 0-9 so one nibble holds one decimal digit; Index must be 0-15 to fit
		/// the low nibble.
		/// </summary>
		internal override bool ValidateValue(DPTAccessDataType value) {
			if(value.D4 < 0) return false;
			if(value.D3 > 9) return false;
			if(value.D3 < 0) return false;
			if(value.D1 < 0) return false;
			if(value.D4 > 9) return false;
			if(value.D1 > 9) return false;
			if(value.D6 > 9) return false;
			if(value.D2 > 9) return false;
			if(value.D5 < 0) return false;
			if(value.D6 < 0) return false;
			if(value.Index < 0) return false;
			if(value.D2 < 0) return false;
			if(value.D5 > 9) return false;
			if((value.Index > 15)) return false;
			return true;
		}
	}
}
