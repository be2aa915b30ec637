/*
 * Converts three colour datapoint values between raw telegram byte arrays and plain value objects
 * with per-channel validity flags: RGBW, xyY, and xyY with a transition time. Each codec class
 * pairs with a value class. HandleTelegram rejects a payload whose length differs from
 * GetDataLength, decodes bytes from index 1 onward into a fresh value object and passes it to
 * SetValue. GetData reads GetValue and writes the same byte positions back, leaving byte 0 zero.
 * Percent bytes (0..100) become 0..255 on decode and are scaled back on encode, and 16-bit fields
 * go high byte first.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace TaldaLor.API.Model.DatapointTypes
{
	/// <summary>
	/// Holds one RGBW reading; nothing in this class checks ranges or ties the flags to the levels.
	/// </summary>
	public class DPTColourRGBWType
	{
		/// <summary>
		/// Backing fields are hidden from the debugger so only the properties show.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _R;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _G;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _B;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _W;

		/// <summary>
		/// One validity flag per channel, each taken from a single bit of the last telegram byte.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidRed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidGreen;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidBlue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidWhite;

		public byte R
		{
			get
			{
				return _R;
			}
			set
			{
				_R = value;
			}
		}

		public byte G
		{
			get
			{
				return _G;
			}
			set
			{
				_G = value;
			}
		}

		public byte B
		{
			get
			{
				return _B;
			}
			set
			{
				_B = value;
			}
		}

		public byte W
		{
			get
			{
				return _W;
			}
			set
			{
				_W = value;
			}
		}

		public ValueValid ValueValidRed
		{
			get
			{
				return _ValueValidRed;
			}
			set
			{
				_ValueValidRed = value;
			}
		}

		public ValueValid ValueValidGreen
		{
			get
			{
				return _ValueValidGreen;
			}
			set
			{
				_ValueValidGreen = value;
			}
		}

		public ValueValid ValueValidBlue
		{
			get
			{
				return _ValueValidBlue;
			}
			set
			{
				_ValueValidBlue = value;
			}
		}

		public ValueValid ValueValidWhite
		{
			get
			{
				return _ValueValidWhite;
			}
			set
			{
				_ValueValidWhite = value;
			}
		}

		public DPTColourRGBWType()
		{
		}

		/// <summary>
		/// Lists all eight members on one line.
		/// </summary>
		public override string ToString()
		{
			return string.Format("R:{0} G:{1} B:{2} W:{3} ValueValidRed:{4} ValueValidGreen:{5} ValueValidBlue:{6} ValueValidWhite:{7}", R, G, B, W, ValueValidRed, ValueValidGreen, ValueValidBlue, ValueValidWhite);
		}
	}

	/// <summary>
	/// Codec for a seven-byte RGBW telegram: percent levels in bytes 1 to 4 and validity bits in
	/// byte 6, while byte 5 is neither read nor written.
	/// </summary>
	public class DPTColourRGBW : StructuredDPT<DPTColourRGBWType>
	{
		private const int DB_MAX_BYTE = 255;

		private const int DB_MAX_PERCENT = 100;

		/// <summary>
		/// Reported as DataLengthInBits; the arrays read and built here span indices 0 to 6.
		/// </summary>
		private const int RGBW_DATALENGTH_IN_BITS = 48;

		private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTColourRGBW>();

		public DPTColourRGBW()
		{
			ID = "251.600";
			Name = "colour rgbw.600";
			DataLengthInBits = RGBW_DATALENGTH_IN_BITS;
			// Starts with an all-default value so one exists before any telegram arrives.
			Value = new DPTColourRGBWType();
		}

		public override bool HandleTelegram(byte[] payload)
		{
			// Checked before any indexing; on a mismatch the stored value is left as it was and
			// false is returned.
			if (payload.Length != GetDataLength())
			{
				Log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			// A new instance is filled rather than the current one edited, so the stored value
			// changes only through SetValue.
			var value = new DPTColourRGBWType();
			// Percent to byte: 50 gives 50*255/100 = 127.5, which Math.Round on decimal rounds to
			// even, 128, and 100 gives 255, so inputs 0 to 100 cover 0 to 255.
			value.R = (byte)Math.Round(payload[1] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			value.G = (byte)Math.Round(payload[2] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			value.B = (byte)Math.Round(payload[3] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			value.W = (byte)Math.Round(payload[4] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			// In byte 6, bit 0 is white, bit 1 blue, bit 2 green and bit 3 red; each bit value is
			// cast straight to ValueValid.
			value.ValueValidWhite = (ValueValid)payload[6].BitIntValue(0);
			value.ValueValidBlue = (ValueValid)payload[6].BitIntValue(1);
			value.ValueValidGreen = (ValueValid)payload[6].BitIntValue(2);
			value.ValueValidRed = (ValueValid)payload[6].BitIntValue(3);
			// Whatever SetValue returns becomes the method's result.
			return SetValue(value);
		}

		public override byte[] GetData()
		{
			// Seven zeroed bytes; byte 0, byte 5 and the bits of byte 6 not set below stay zero.
			byte[] array = new byte[7];
			// Inverse scaling: 128*100/255 = 50.196 rounds to 50, so 50 percent survives a round
			// trip, and 255 gives 100.
			array[1] = (byte)Math.Round((decimal)(GetValue().R * 100) / new decimal(255));
			array[2] = (byte)Math.Round((decimal)(GetValue().G * 100) / new decimal(255));
			array[3] = (byte)Math.Round((decimal)(GetValue().B * 100) / new decimal(255));
			array[4] = (byte)Math.Round((decimal)(GetValue().W * 100) / new decimal(255));
			// Uses the same bit positions HandleTelegram reads, one distinct bit index per call.
			array[6] = Extensions.IntToBit(array[6], 0, (int)GetValue().ValueValidWhite);
			array[6] = Extensions.IntToBit(array[6], 1, (int)GetValue().ValueValidBlue);
			array[6] = Extensions.IntToBit(array[6], 3, (int)GetValue().ValueValidRed);
			array[6] = Extensions.IntToBit(array[6], 2, (int)GetValue().ValueValidGreen);
			return array;
		}
	}

	/// <summary>
	/// Holds an xyY colour with a transition time; X and Y are kept as raw 16-bit numbers, not
	/// scaled.
	/// </summary>
	public class DPTColourTransitionXyYType
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _TimePeriod;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _X;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _Y;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _Brightness;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidColour;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidBrightness;

		public ushort TimePeriod
		{
			get
			{
				return _TimePeriod;
			}
			set
			{
				_TimePeriod = value;
			}
		}

		public ushort X
		{
			get
			{
				return _X;
			}
			set
			{
				_X = value;
			}
		}

		public ushort Y
		{
			get
			{
				return _Y;
			}
			set
			{
				_Y = value;
			}
		}

		public byte Brightness
		{
			get
			{
				return _Brightness;
			}
			set
			{
				_Brightness = value;
			}
		}

		public ValueValid ValueValidColour
		{
			get
			{
				return _ValueValidColour;
			}
			set
			{
				_ValueValidColour = value;
			}
		}

		public ValueValid ValueValidBrightness
		{
			get
			{
				return _ValueValidBrightness;
			}
			set
			{
				_ValueValidBrightness = value;
			}
		}

		public DPTColourTransitionXyYType()
		{
		}

		public override string ToString()
		{
			return string.Format("TimePeriod:{0} X:{1} Y:{2} Brightness:{3} ValueValidColour:{4} ValueValidBrightness:{5}", TimePeriod, X, Y, Brightness, ValueValidColour, ValueValidBrightness);
		}
	}

	/// <summary>
	/// Codec for a nine-byte telegram: time period in bytes 1 and 2, X in 3 and 4, Y in 5 and 6,
	/// brightness percent in 7 and validity bits in 8.
	/// </summary>
	public class DPTColourTransitionXyY : StructuredDPT<DPTColourTransitionXyYType>
	{
		private const int DB_MAX_BYTE = 255;

		private const int DB_MAX_PERCENT = 100;

		/// <summary>
		/// Reported as DataLengthInBits; the arrays handled here span indices 0 to 8.
		/// </summary>
		private const int RDB_DATALENGTH_IN_BITS = 64;

		private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTColourTransitionXyY>();

		public DPTColourTransitionXyY()
		{
			ID = "232.610";
			Name = "colour transition xyY.610";
			DataLengthInBits = RDB_DATALENGTH_IN_BITS;
			Value = new DPTColourTransitionXyYType();
		}

		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				Log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			var value = new DPTColourTransitionXyYType();
			// Decoded at offsets 1, 3 and 5; GetData writes the same offsets high byte first, so
			// both sides must change together.
			value.TimePeriod = payload.DecodeUInt16(1);
			value.X = payload.DecodeUInt16(3);
			value.Y = payload.DecodeUInt16(5);
			// Same percent-to-byte scaling as the RGBW codec, read from byte 7.
			value.Brightness = (byte)Math.Round(payload[7] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			// In byte 8, bit 0 is the brightness flag and bit 1 the colour flag.
			value.ValueValidBrightness = (ValueValid)payload[8].BitIntValue(0);
			value.ValueValidColour = (ValueValid)payload[8].BitIntValue(1);
			return SetValue(value);
		}

		public override byte[] GetData()
		{
			byte[] array = new byte[9];
			// BitConverter gives host byte order; reversing on little-endian hosts puts the high
			// byte first, so X = 0x1234 lands as 0x12 at index 3 and 0x34 at index 4.
			byte[] bytes = BitConverter.GetBytes(GetValue().TimePeriod);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			// Each field is two bytes, copied to its fixed offset after byte 0.
			Array.Copy(bytes, 0, array, 1, 2);
			bytes = BitConverter.GetBytes(GetValue().X);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, array, 3, 2);
			bytes = BitConverter.GetBytes(GetValue().Y);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, array, 5, 2);
			// Same inverse scaling as the RGBW codec, with 255 giving 100.
			array[7] = (byte)Math.Round((decimal)(GetValue().Brightness * 100) / new decimal(255));
			// Bits match the positions HandleTelegram reads from byte 8.
			array[8] = Extensions.IntToBit(array[8], 0, (int)GetValue().ValueValidBrightness);
			array[8] = Extensions.IntToBit(array[8], 1, (int)GetValue().ValueValidColour);
			return array;
		}
	}

	/// <summary>
	/// Holds an xyY colour without a transition time; X and Y are raw 16-bit numbers.
	/// </summary>
	public class DPTColourXyYType
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _X;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ushort _Y;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte _Brightness;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidColour;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueValid _ValueValidBrightness;

		public ushort X
		{
			get
			{
				return _X;
			}
			set
			{
				_X = value;
			}
		}

		public ushort Y
		{
			get
			{
				return _Y;
			}
			set
			{
				_Y = value;
			}
		}

		public byte Brightness
		{
			get
			{
				return _Brightness;
			}
			set
			{
				_Brightness = value;
			}
		}

		public ValueValid ValueValidColour
		{
			get
			{
				return _ValueValidColour;
			}
			set
			{
				_ValueValidColour = value;
			}
		}

		public ValueValid ValueValidBrightness
		{
			get
			{
				return _ValueValidBrightness;
			}
			set
			{
				_ValueValidBrightness = value;
			}
		}

		public DPTColourXyYType()
		{
		}

		public override string ToString()
		{
			return string.Format("X:{0} Y:{1} Brightness:{2} ValueValidColour:{3} ValueValidBrightness:{4}", X, Y, Brightness, ValueValidColour, ValueValidBrightness);
		}
	}

	/// <summary>
	/// Codec for a seven-byte telegram: X in bytes 1 and 2, Y in 3 and 4, brightness percent in 5
	/// and validity bits in 6, so it is the transition layout without the time period, with every
	/// field two bytes earlier.
	/// </summary>
	public class DPTColourXyY : StructuredDPT<DPTColourXyYType>
	{
		private const int DB_MAX_BYTE = 255;

		private const int DB_MAX_PERCENT = 100;

		/// <summary>
		/// Reported as DataLengthInBits; the arrays handled here span indices 0 to 6.
		/// </summary>
		private const int DB_DATALENGTH_IN_BITS = 48;

		private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTColourXyY>();

		public DPTColourXyY()
		{
			ID = "232.606";
			Name = "colour xyY.606";
			DataLengthInBits = DB_DATALENGTH_IN_BITS;
			Value = new DPTColourXyYType();
		}

		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				Log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			var value = new DPTColourXyYType();
			value.X = payload.DecodeUInt16(1);
			value.Y = payload.DecodeUInt16(3);
			// Brightness comes from byte 5 here, not byte 7 as in the transition codec.
			value.Brightness = (byte)Math.Round(payload[5] * (decimal)DB_MAX_BYTE / DB_MAX_PERCENT);
			// In byte 6, bit 0 is the brightness flag and bit 1 the colour flag.
			value.ValueValidBrightness = (ValueValid)payload[6].BitIntValue(0);
			value.ValueValidColour = (ValueValid)payload[6].BitIntValue(1);
			return SetValue(value);
		}

		public override byte[] GetData()
		{
			byte[] array = new byte[7];
			// Reversal happens only on little-endian hosts, so the written order is high byte
			// first on any platform.
			byte[] bytes = BitConverter.GetBytes(GetValue().X);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, array, 1, 2);
			bytes = BitConverter.GetBytes(GetValue().Y);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, array, 3, 2);
			// Inverse of the decode scaling, written to byte 5.
			array[5] = (byte)Math.Round((decimal)(GetValue().Brightness * 100) / new decimal(255));
			array[6] = Extensions.IntToBit(array[6], 0, (int)GetValue().ValueValidBrightness);
			array[6] = Extensions.IntToBit(array[6], 1, (int)GetValue().ValueValidColour);
			return array;
		}
	}
}
