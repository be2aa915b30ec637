/*
 * Serves 32-bit, 64-bit, float and double constants by index from arrays that are loaded once from
 * an embedded assembly resource, and rebuilds typed arrays from byte blobs. The resource name
 * comes from a character XOR routine through a delegate. The resource stream is passed through
 * bs.agz, and a BinaryReader then reads four counted sections in a fixed order. The nested
 * ConstantData class is a static singleton built on first use.
 */
using System;
using System.IO;
using System.Reflection;

class RuntimeConstants
{
	/// <summary>
	/// If the resource held a count of zero or less, the matching array stays null and every getter
	/// call for that type throws.
	/// </summary>
	public static int GetInt32(int index) => ConstantData.Instance.Int32Values[index];

	public static long GetInt64(int index) => ConstantData.Instance.Int64Values[index];

	public static float GetSingle(int index) => ConstantData.Instance.SingleValues[index];

	public static double GetDouble(int index) => ConstantData.Instance.DoubleValues[index];

	public static Array ReadArray(byte[] data)
	{
		using (var stream = bs.agz(new MemoryStream(data)))
		{
			return ConstantData.ReadArray(stream);
		}
	}

	public static string GetResourceName()
	{
		var chars = "\u000B\u001B\u0001+".ToCharArray();
		// The pre-decrement makes index run from Length-1 down to 0, so each character is XORed
		// with 106 exactly once.
		var index = chars.Length;
		while ((index = index - 1) >= 0) chars[index] = (char)(chars[index] ^ 106);
		return new string(chars);
	}

	sealed class ConstantData
	{
		static readonly ResourceNameProvider resourceNameProvider = new ResourceNameProvider(GetResourceName);
		/// <summary>
		/// This must stay after resourceNameProvider, because static fields initialize in order and
		/// the constructor calls the delegate.
		/// </summary>
		public static readonly ConstantData Instance = new ConstantData();
		internal int[] Int32Values;
		internal long[] Int64Values;
		internal float[] SingleValues;
		internal double[] DoubleValues;

		ConstantData()
		{
			var stream = bs.agz(
				typeof(ConstantData).GetTypeInfo().Assembly.GetManifestResourceStream(resourceNameProvider()));
			Load(stream);
		}

		void Load(Stream stream)
		{
			var reader = new BinaryReader(stream);

			// Each count is stored XORed with its own constant. The sections must stay in this
			// order because the reader consumes them in sequence.
			var count = reader.ReadInt32() ^ 1501431215;
			if (count > 0)
			{
				Int32Values = new int[count];
				while (--count >= 0) Int32Values[count] = reader.ReadInt32() ^ 639580233;
			}

			count = reader.ReadInt32() ^ 1810507024;
			if (count > 0)
			{
				Int64Values = new long[count];
				while (--count >= 0) Int64Values[count] = reader.ReadInt64() ^ 1865883362L;
			}

			count = reader.ReadInt32() ^ 2028659104;
			if (count > 0)
			{
				SingleValues = new float[count];
				while (--count >= 0) SingleValues[count] = reader.ReadSingle();
			}

			count = reader.ReadInt32() ^ 624729259;
			if (count > 0)
			{
				DoubleValues = new double[count];
				while (--count >= 0) DoubleValues[count] = reader.ReadDouble();
			}
		}

		internal static Array ReadArray(MemoryStream stream)
		{
			var reader = new BinaryReader(stream);
			var typeName = reader.ReadString();
			var length = reader.ReadInt32() ^ 80549413;
			var kind = reader.ReadByte();
			// Passing true makes an unresolvable name throw, even for kinds 1 and 2, which never
			// use elementType.
			var elementType = Type.GetType(typeName, true);
			if (kind == 1)
			{
				var bytes = new byte[length];
				reader.Read(bytes, 0, length);
				return bytes;
			}
			if (kind == 2) return reader.ReadChars(length);
			// Each value boxed by FillArray must be storable in elementType, or SetValue throws.
			var result = Array.CreateInstance(elementType, length);
			FillArray(kind, result, length, reader);
			return result;
		}

		static void FillArray(byte kind, Array target, int length, BinaryReader reader)
		{
			object value;
			for (var index = 0; index < length; index++)
			{
				switch (kind)
				{
				case 3:
					value = reader.ReadBoolean();
					break;
				case 4:
					value = reader.ReadDouble();
					break;
				case 5:
					value = reader.ReadInt16();
					break;
				case 6:
					value = reader.ReadInt32();
					break;
				case 7:
					value = reader.ReadInt64();
					break;
				case 8:
					value = reader.ReadSByte();
					break;
				case 9:
					value = reader.ReadSingle();
					break;
				case 10:
					value = reader.ReadUInt16();
					break;
				case 11:
					value = reader.ReadUInt32();
					break;
				case 12:
					value = reader.ReadUInt64();
					break;
				case 13:
					value = reader.ReadDecimal();
					break;
				default:
					// An unknown kind throws on the first element. With a length of zero, no
					// exception occurs.
					throw new InvalidOperationException();
				}
				target.SetValue(value, index);
			}
		}
	}

	delegate string ResourceNameProvider();
}
