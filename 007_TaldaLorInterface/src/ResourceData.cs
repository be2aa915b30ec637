/*
 * Supplies numeric constants and typed arrays that are kept in encrypted form. The first call to
 * any Get...At accessor creates the nested Tables singleton, which opens an embedded manifest
 * resource named by DecodeResourceName, decrypts it through EncryptedStreamReader, and reads four
 * count-prefixed tables of ints, longs, floats and doubles. DeserializeArray works on a separate
 * byte buffer: it decrypts the buffer the same way and rebuilds one array from a header holding a
 * type name, a length and an element kind.
 */
using System;
using System.IO;
using System.Reflection;

internal class ResourceData
{
	private sealed class Tables
	{
		/// <summary>
		/// Bound to DecodeResourceName so the constructor can look up the embedded resource by the
		/// name that method returns.
		/// </summary>
		private static readonly ResourceNameGetter resourceNameGetter = DecodeResourceName;

		/// <summary>
		/// Created once, when Tables is first touched, so the resource is read a single time and
		/// every accessor shares the result.
		/// </summary>
		public static readonly Tables Instance = new Tables();

		internal int[] IntValues;

		internal long[] LongValues;

		internal float[] FloatValues;

		internal double[] DoubleValues;

		private Tables()
		{
			Stream stream = EncryptedStreamReader.ReadEncryptedStream(typeof(Tables).GetTypeInfo().Assembly.GetManifestResourceStream(resourceNameGetter()));
			Load(stream);
		}

		/// <summary>
		/// Each section is an int count XORed with its own key, followed by that many values. Int
		/// and long entries are XORed again, while float and double entries are read as stored. The
		/// sections must be read in this order. A count of zero or less leaves that array null.
		/// </summary>
		private void Load(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			int count = binaryReader.ReadInt32() ^ 1713634892;
			if (count > 0)
			{
				IntValues = new int[count];
				// Decrementing before the test fills the array from its last slot down, so a count
				// of 3 stores the values at indexes 2, 1 and 0.
				while ((count -= 1) >= 0)
				{
					IntValues[count] = binaryReader.ReadInt32() ^ 289151702;
				}
			}
			count = binaryReader.ReadInt32() ^ 1266752799;
			if (count > 0)
			{
				LongValues = new long[count];
				while ((count -= 1) >= 0)
				{
					LongValues[count] = binaryReader.ReadInt64() ^ 123748375;
				}
			}
			count = binaryReader.ReadInt32() ^ 832522013;
			if (count > 0)
			{
				FloatValues = new float[count];
				while ((count -= 1) >= 0)
				{
					FloatValues[count] = binaryReader.ReadSingle();
				}
			}
			count = binaryReader.ReadInt32() ^ 1613962041;
			if (count > 0)
			{
				DoubleValues = new double[count];
				while ((count -= 1) >= 0)
				{
					DoubleValues[count] = binaryReader.ReadDouble();
				}
			}
		}

		internal static Array ReadArray(MemoryStream memoryStream)
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			string typeName = binaryReader.ReadString();
			int length = binaryReader.ReadInt32() ^ 1849918499;
			byte elementKind = binaryReader.ReadByte();
			// Resolved with throwOnError set to true, so an unknown type name throws even for the
			// byte and char kinds, which never use the type.
			Type type = Type.GetType(typeName, true);
			if (elementKind == 1)
			{
				byte[] array = new byte[length];
				binaryReader.Read(array, 0, length);
				return array;
			}
			if (elementKind == 2)
			{
				return binaryReader.ReadChars(length);
			}
			// Kinds 3 to 13 each map to one BinaryReader primitive, and FillArray throws
			// InvalidOperationException for any other kind.
			Array result = Array.CreateInstance(type, length);
			FillArray(elementKind, result, length, binaryReader);
			return result;
		}

		private static void FillArray(byte elementKind, Array array, int length, BinaryReader binaryReader)
		{
			for (int index = 0; index < length; index++)
			{
				object value;
				switch (elementKind)
				{
				case 3:
					value = binaryReader.ReadBoolean();
					break;
				case 4:
					value = binaryReader.ReadDouble();
					break;
				case 5:
					value = binaryReader.ReadInt16();
					break;
				case 6:
					value = binaryReader.ReadInt32();
					break;
				case 7:
					value = binaryReader.ReadInt64();
					break;
				case 8:
					value = binaryReader.ReadSByte();
					break;
				case 9:
					value = binaryReader.ReadSingle();
					break;
				case 10:
					value = binaryReader.ReadUInt16();
					break;
				case 11:
					value = binaryReader.ReadUInt32();
					break;
				case 12:
					value = binaryReader.ReadUInt64();
					break;
				case 13:
					value = binaryReader.ReadDecimal();
					break;
				default:
					throw new InvalidOperationException();
				}
				array.SetValue(value, index);
			}
		}
	}

	private delegate string ResourceNameGetter();

	public static int GetIntAt(int index)
	{
		return Tables.Instance.IntValues[index];
	}

	public static long GetLongAt(int index)
	{
		return Tables.Instance.LongValues[index];
	}

	public static float GetFloatAt(int index)
	{
		return Tables.Instance.FloatValues[index];
	}

	public static double GetDoubleAt(int index)
	{
		return Tables.Instance.DoubleValues[index];
	}

	public static Array DeserializeArray(byte[] data)
	{
		// The decrypted stream is disposed in finally, even when ReadArray throws.
		MemoryStream memoryStream = EncryptedStreamReader.ReadEncryptedStream(new MemoryStream(data));
		try
		{
			return Tables.ReadArray(memoryStream);
		}
		finally
		{
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
	}

	public static string DecodeResourceName()
	{
		// Each character is XORed with a backtick, walking from the end, to rebuild the resource
		// name.
		char[] array = "\u000809\u0012".ToCharArray();
		int num = array.Length - 1;
		while (num >= 0)
		{
			array[num] = (char)(array[num] ^ '`');
			num--;
		}
		return new string(array);
	}
}
