/*
 * Holds a three-part device address and converts it between a two-byte form and dotted
 * "area.line.device" text. Equality and the hash code compare all three parts, so two separately
 * parsed copies of one address match as dictionary keys, and Clone gives an independent copy.
 */
#region Using directives

using System;

#endregion

namespace TaldaLor.Interface.Driver
{
	public class IndividualAddress
	{
		#region Public API

		public int Area
		{
			get;
			set;
		}

		public int Line
		{
			get;
			set;
		}

		public int DeviceAddress
		{
			get;
			set;
		}

		public byte[] EncodeAddress()
		{
			// Encode address
			byte[] data = new byte[Length];
			// Area fills the high four bits and Line the low four bits of the first byte; for
			// example 1.2.3 encodes as 0x12, 0x03.
			data[0] = (byte)((Area << 0x0004) | Line);
			data[1] = (byte)DeviceAddress;
			return data;
		}

		/// <summary>
		/// Reverses EncodeAddress, so 0x12, 0x03 yields 1.2.3; the array needs at least two bytes.
		/// </summary>
		public static IndividualAddress Parse(byte[] data)
		{
			IndividualAddress address = new IndividualAddress();
			address.Area = (data[0] >> 0x0004);
			address.Line = data[0] & 0x000F;
			address.DeviceAddress = data[1];
			return address;
		}

		/// <summary>
		/// Expects three dot-separated integers such as "1.2.3"; a non-numeric part makes int.Parse
		/// throw.
		/// </summary>
		public static IndividualAddress Parse(string data)
		{
			IndividualAddress address = new IndividualAddress();
			var parts = data.Split(new char[] { '.' });
			address.Area = int.Parse(parts[0]);
			address.Line = int.Parse(parts[1]);
			address.DeviceAddress = int.Parse(parts[2]);
			return address;
		}
		#endregion

		#region Overrides

		public IndividualAddress Clone()
		{
			IndividualAddress clone = new IndividualAddress();
			clone.Area = Area;
			clone.Line = Line;
			clone.DeviceAddress = DeviceAddress;
			return clone;
		}

		public override int GetHashCode()
		{
			int hc = 17;
			hc = hc * 13 + Area;
			hc = hc * 13 + Line;
			hc = hc * 13 + DeviceAddress;
			return hc;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			var address = obj as IndividualAddress;
			if (address == null)
				return false;

			if ((Area == address.Area)
				&& (Line == address.Line)
				&& (DeviceAddress == address.DeviceAddress))
				return true;

			return false;
		}

		public override string ToString()
		{
			string text = $"{Area}.{Line}.{DeviceAddress}";
			return text;
		}
		#endregion
		#region Public properties

		/// <summary>
		/// Byte count of the encoded form, which sizes the array in EncodeAddress.
		/// </summary>
		public static int Length = 2;

		#endregion
	}
}
