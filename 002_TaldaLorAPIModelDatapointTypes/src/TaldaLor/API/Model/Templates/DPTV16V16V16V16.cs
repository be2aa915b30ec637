/*
 * Converts datapoint values between typed objects and telegram byte payloads. Each *Type class
 * holds a decoded value. The matching abstract datapoint class scales that value by a factor into
 * 16-bit integers at fixed byte offsets in GetData. HandleTelegram reverses this after a length
 * check and hands the result to SetValue, while ValidateValue checks the numbers against a
 * ValueLimit range. Byte 0 of every encoded payload is left zero, and DPTV32Z8Type pairs a value
 * with a status command like DPTV16Z8Type, with no codec of its own here.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TaldaLor.API.Model.Templates
{
	/// <summary>
	/// Holds four float components; the codec below keeps them in a 9-byte layout with byte 0
	/// unused and each value in two bytes.
	/// </summary>
	public class DPTV16V16V16V16Type
	{
		private float value1;
		private float value2;
		private float value3;
		private float value4;
		internal float Value1
		{
			get
			{
				return value1;
			}
			set
			{
				value1 = value;
			}
		}
		internal float Value2
		{
			get
			{
				return value2;
			}
			set
			{
				value2 = value;
			}
		}
		internal float Value3
		{
			get
			{
				return value3;
			}
			set
			{
				value3 = value;
			}
		}
		internal float Value4
		{
			get
			{
				return value4;
			}
			set
			{
				value4 = value;
			}
		}
		public DPTV16V16V16V16Type()
		{
			Value4 = 0f;
			Value1 = 0f;
			Value2 = 0f;
			Value3 = 0f;
		}
		/// <summary>
		/// Scales each value by factor and rounds it to Int16 with Convert.ToInt16, which throws
		/// OverflowException outside -32768..32767; e.g. Value1 = 21.5 with factor 100 gives 2150
		/// at bytes 1-2. Offsets are 1, 3, 5 and 7 for Value1..Value4, so the write order does not
		/// matter.
		/// </summary>
		internal byte[] ToBytes(float factor)
		{
			byte[] array = new byte[9];
			Extensions.Encode(Convert.ToInt16(Value3 * factor)).CopyTo(array, 5);
			Extensions.Encode(Convert.ToInt16(Value2 * factor)).CopyTo(array, 3);
			Extensions.Encode(Convert.ToInt16(Value1 * factor)).CopyTo(array, 1);
			Extensions.Encode(Convert.ToInt16(Value4 * factor)).CopyTo(array, 7);
			return array;
		}
		/// <summary>
		/// Reads the same offsets as ToBytes, so the payload needs at least 9 bytes, and divides by
		/// factor in floating point, so a zero factor gives infinity or NaN rather than an
		/// exception.
		/// </summary>
		internal void FromBytes(byte[] payload, float factor)
		{
			Value1 = payload.DecodeInt16(1) / factor;
			Value2 = payload.DecodeInt16(3) / factor;
			Value4 = payload.DecodeInt16(7) / factor;
			Value3 = payload.DecodeInt16(5) / factor;
		}
	}
	/// <summary>
	/// T is created through Activator.CreateInstance, so it needs a public parameterless
	/// constructor, which is only checked at runtime since the constraint does not require new().
	/// </summary>
	public abstract class DPTV16V16V16V16<T> : StructuredDPT<T> where T : DPTV16V16V16V16Type
	{
		/// <summary>
		/// Four 16-bit fields make 64 data bits.
		/// </summary>
		private const int DataLengthBits = 64;

		private float factor;

		private ValueLimit limits;

		private static readonly LogManagerFactory Log;

		public DPTV16V16V16V16(string id, string name, float factor, ValueLimit limits)
		{
			ID = id;
			Name = name;
			this.factor = factor;
			this.limits = limits;
			DataLengthInBits = DataLengthBits;
			Value = Activator.CreateInstance<T>();
		}

		public override byte[] GetData()
		{
			return GetValue().ToBytes(factor);
		}

		/// <summary>
		/// Rejects a payload whose length differs from GetDataLength or whose first byte is
		/// nonzero, logging the mismatch. Otherwise it decodes into a fresh T and returns
		/// SetValue's result.
		/// </summary>
		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				Log.Warn("InvokeDataReceived (payload error)", payload.Length, GetDataLength());
				return false;
			}
			if (payload[0] > 0)
			{
				Log.Warn("InvokeDataReceived (payload error)", payload[0], 0);
				return false;
			}
			T val = Activator.CreateInstance<T>();
			val.FromBytes(payload, factor);
			return SetValue(val);
		}

		/// <summary>
		/// Accepts only if every component lies in the inclusive range MinValue..MaxValue.
		/// </summary>
		internal override bool ValidateValue(T value)
		{
			return value.Value1 >= limits.MinValue
				&& value.Value2 >= limits.MinValue
				&& value.Value3 >= limits.MinValue
				&& value.Value4 >= limits.MinValue
				&& value.Value2 <= limits.MaxValue
				&& value.Value3 <= limits.MaxValue
				&& value.Value1 <= limits.MaxValue
				&& value.Value4 <= limits.MaxValue;
		}

		/// <summary>
		/// Because the class is generic, each closed type DPTV16V16V16V16&lt;T&gt; has its own
		/// static Log field, created once per T.
		/// </summary>
		static DPTV16V16V16V16()
		{
			Log = LogManager.GetLogger<DPTV16V16V16V16<T>>();
		}
	}
	/// <summary>
	/// Pairs a double value with a StatusCommand built for read or write use.
	/// </summary>
	public class DPTV16Z8Type
	{
		private double value;
		private StatusCommand statusCommand;
		public double Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}
		public StatusCommand StatusCommand
		{
			get
			{
				return statusCommand;
			}
			set
			{
				statusCommand = value;
			}
		}
		public DPTV16Z8Type(bool isReadDatapoint)
		{
			Value = 0.0;
			StatusCommand = new StatusCommand(isReadDatapoint);
		}

		public override string ToString()
		{
			return string.Format("{0}, {1} ", Value, StatusCommand);
		}
	}
	/// <summary>
	/// Encodes one 16-bit scaled value followed by a status byte.
	/// </summary>
	public abstract class DPTV16Z8 : StructuredDPT<DPTV16Z8Type>
	{
		private const int DataLengthBits = 24;

		private bool isReadDatapoint;

		private float factor;

		private ValueLimit limits;

		public static string[] AVAILABLE_IDS;

		public static string[] AVAILABLE_NAMES;

		private static readonly LogManagerFactory Log;

		/// <summary>
		/// The id and name must both appear in the static lists; if either is missing it logs an
		/// error and returns without setting ID, Name, factor, limits or Value, so those keep their
		/// defaults.
		/// </summary>
		public DPTV16Z8(string id, string name, float factor, ValueLimit limits, bool isReadDatapoint = true)
		{
			if (!Enumerable.Contains(AVAILABLE_IDS, id))
			{
				Log.Error("DPTV16B8 >> Datapoint ID of '{0}' not found.", id);
				return;
			}
			if (!Enumerable.Contains(AVAILABLE_NAMES, name))
			{
				Log.Error("DPTV16B8 >> Datapoint name of '{0}' not found.", name);
				return;
			}
			ID = id;
			Name = name;
			this.factor = factor;
			this.limits = limits;
			DataLengthInBits = DataLengthBits;
			Value = new DPTV16Z8Type(isReadDatapoint);
			this.isReadDatapoint = isReadDatapoint;
		}

		/// <summary>
		/// Layout: byte 0 zero, bytes 1-2 the scaled value high byte first (reversed on
		/// little-endian hosts), byte 3 the status. E.g. Value 12.34 with factor 100 rounds to 1234
		/// = 0x04D2, giving 00 04 D2 then the status byte. A scaled result outside the Int16 range
		/// makes Convert.ToInt16 throw OverflowException.
		/// </summary>
		public override byte[] GetData()
		{
			byte[] result = new byte[4];
			bool isLittleEndian = BitConverter.IsLittleEndian;
			byte[] bytes = BitConverter.GetBytes(Convert.ToInt16(GetValue().Value * factor));
			if (isLittleEndian)
			{
				Array.Reverse(bytes);
			}
			Array.Copy(bytes, 0, result, 1, 2);
			result[3] = GetValue().StatusCommand.ToByte();
			return result;
		}

		/// <summary>
		/// Inverse of GetData: value from bytes 1-2 (divided by the factor), status byte 3.
		/// </summary>
		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				Log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			// The status byte is decoded with the same read/write flag the constructor stored.
			var value = new DPTV16Z8Type(isReadDatapoint) { Value = payload.DecodeInt16(1) / factor };
			value.StatusCommand = StatusCommand.FromByte(isReadDatapoint, payload[3]);
			return SetValue(value);
		}

		/// <summary>
		/// Only the numeric value is range-checked; the status command is not.
		/// </summary>
		internal override bool ValidateValue(DPTV16Z8Type value)
		{
			return value.Value >= limits.MinValue && value.Value <= limits.MaxValue;
		}

		/// <summary>
		/// Runs before the first instance is constructed, so both ten-entry lists exist when the
		/// constructor checks membership.
		/// </summary>
		static DPTV16Z8()
		{
			Log = LogManager.GetLogger<DPTV16Z8>();
			AVAILABLE_IDS = new string[10]
			{
				DPTXXX.xvF0CEE10B1AD4F0D295BD2F271A0E86F(),
				DPTXXX.x4194D4177EEC4D50B00960F87D4EA978(),
				DPTXXX.xB97DD2F3F2BC43AA96103F3AB995C783(),
				DPTXXX.x91DE9A2174EB4F383405ABEE885A95A3(),
				DPTXXX.xC38E8C8C29AE40DDB17BA7DBDA6E808D(),
				DPTXXX.x1F3A318D58004543BAC7E1B9F18FA3BC(),
				DPTXXX.x05E15EE13EE146E08F49979B4ACE9FC7(),
				DPTXXX.x4F4E88310A8544B08552C0E4E2E60CC9(),
				DPTXXX.x723F934E1F8A44FD93DC024ECCD81FBE(),
				DPTXXX.x30394386637E4D6DB47472B5528954AA()
			};
			AVAILABLE_NAMES = new string[10]
			{
				DPTXXX.x4C00DEFB71F54ADEA5160CB94F902FE1(),
				DPTXXX.x5D4FB4936DEA4FF5A41669DF64F1AA98(),
				DPTXXX.xD27F91EF7EA542C5929EFF642EF49D91(),
				DPTXXX.x8DC05E35DFAA45EFB740134948010A31(),
				DPTXXX.x468347DBB7194B569865BFB8F65ABDC7(),
				DPTXXX.x31A412A9EC814BBCAA6118247E6CFD06(),
				DPTXXX.x00E23670916D441681ED7F1ACA8ED1C9(),
				DPTXXX.x8E03B1095FA54F2D99A8FB9F28BE5131(),
				DPTXXX.xE389BA7585CE49D3912998968FF1A680(),
				DPTXXX.x90D071C9A0F948ED9EEFF6BF334C42B9()
			};
		}
	}
	/// <summary>
	/// Same shape as DPTV16Z8Type: a double value and a StatusCommand, and ToString prints both
	/// separated by a comma.
	/// </summary>
	public class DPTV32Z8Type
	{
		private double value;
		private StatusCommand statusCommand;
		public double Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}
		public StatusCommand StatusCommand
		{
			get
			{
				return statusCommand;
			}
			set
			{
				statusCommand = value;
			}
		}
		public DPTV32Z8Type(bool isReadDatapoint)
		{
			Value = 0.0;
			StatusCommand = new StatusCommand(isReadDatapoint);
		}

		public override string ToString()
		{
			return string.Format("{0}, {1} ", Value, StatusCommand);
		}
	}
}
