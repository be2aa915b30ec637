using System;

using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
	/// <summary>
	/// dimensionless data type consisting of an unsigned 32-Bit integer (0-4294967295)
	/// </summary>
	public class DPTValue4Ucount : SimpleDPT<uint>
	{
		/// <summary>
		/// Unused in the shown code; the bit count the base class sees comes from DataLengthInBits.
		/// </summary>
		private const int BitLength = 32;

		/// <summary>
		/// A new counter starts at zero, so GetData is valid before any telegram arrives.
		/// </summary>
		public DPTValue4Ucount()
		{
			ID = "DPT232";
			Name = "4-Byte Counter";
			DataLengthInBits = 32;
			Value = (uint)0;
		}


		/// <summary>
		/// Logging
		/// </summary>
		private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTValue4Ucount>();


		// @overriden
		internal override bool ValidateValue( UInt32 valueParam )
		{
			// nothing to do
			return true;
		}

		/// <summary>
		/// get the data of the dpt has to be an array of bytes with max length by bitlength/8
		/// </summary>
		/// <returns></returns>
		public override byte[] GetData()
		{
			byte[] values = null;

			// BitConverter returns bytes in host order; the bus uses big-endian.
			bool isLittleEndian = BitConverter.IsLittleEndian;
			{
				values = BitConverter.GetBytes(GetValue());

				if ( isLittleEndian )
				{
					// On a little-endian host, reversing gives most significant byte first. For
					// example, 1 becomes 00 00 00 01.
					Array.Reverse(values);
				}
			}

			// A leading zero byte is added, so the frame is five bytes. For example, 1 becomes 00
			// 00 00 00 01.
			return values.PrependByteArray(0);
		}

		public override Boolean HandleTelegram(byte[] payload)
		{
			bool returnBool = false;

			// A telegram of any other length is only logged and the value stays unchanged.
			if ( payload.Length == GetDataLength() )
			{
				// For a byte, "<= 0" means the leading byte must be exactly zero, matching what
				// GetData writes.
				if ( payload[0] <= 0 )
				{
					// Skip the leading byte and decode the four big-endian counter bytes.
					var data = payload.GetSubArray(1, payload.Length - 1);
					if ( BitConverter.IsLittleEndian )
					{
						Array.Reverse(data);
					}
					// The result is whatever SetValue reports.
					returnBool = SetValue(BitConverter.ToUInt32(data, 0));
				}
				else
				{
					_logger.Warn("Datapointtype 7.015 out of Range more than 0 Byte (0x01): {0}.", payload[0], 0);
				}
			}
			else
			{
				_logger.Warn("Payload is 4 Byte to long (expected length 4): {0}.", payload.Length, GetDataLength());
			}


			return returnBool;
		}
	}
}
