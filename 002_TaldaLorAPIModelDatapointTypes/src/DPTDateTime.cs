/*
 * Converts a date-and-time value held as a DPTDateTimeType to and from a 9-byte telegram payload.
 * GetData packs the value read through GetValue. HandleTelegram unpacks a received payload into a
 * new DPTDateTimeType and hands it to SetValue. ValidateValue limits each field to what the
 * packing can carry. Byte 0 is written as zero and skipped on receive, and the year travels as an
 * offset from 1900.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_19_001
	[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Justification = "_")]
	public class DPTDateTime : StructuredDPT<DPTDateTimeType>
	{
		#region Fields

		/// <summary>
		/// The length of the data point type in bits.
		/// </summary>
		private const Int32 _dtpLengthInBits = 64;

		/// <summary>
		/// The year dpt correction.
		/// </summary>
		private const Int32 _yearCorrection = 1900;

		/// <summary>
		/// The logger
		/// </summary>
		private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTDateTime>();

		#endregion Fields

		public DPTDateTime()
		{
			ID = Properties.Resources.DPTDateTimeDataPoint_ID;
			Name = Properties.Resources.DPTDateTimeDataPoint_Name;
			DataLengthInBits = 64;

			// Starts from the DPTDateTimeType defaults, which are 1 January 1900 at 00:00:00.
			Value = new DPTDateTimeType();
		}

		/// <summary>Gets the binary information as byte[] which are used for the group value.write or group value.response</summary>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Ok")]
		public override Byte[] GetData()
		{
			// 64 / 8 + 1 gives 9 bytes: a leading zero byte followed by eight data bytes.
			var binaryInformation = new Byte[_dtpLengthInBits / 8 + 1];

			binaryInformation[0] = 0;
			// The year is sent as an offset from 1900 so that it fits one byte, so 2024 is sent as
			// 124.
			binaryInformation[1] = (Byte)(GetValue().Year - _yearCorrection);
			binaryInformation[2] = (Byte)GetValue().Month;
			binaryInformation[3] = (Byte)GetValue().Day;
			// Day in week takes the top three bits and hour takes the low five. A day value of 2
			// with hour 13 gives 64 | 13 = 77.
			binaryInformation[4] = (Byte)((Byte)GetValue().DayInWeek << 5 | GetValue().Hour);
			binaryInformation[5] = (Byte)GetValue().Minutes;
			binaryInformation[6] = (Byte)GetValue().Seconds;
			binaryInformation[7] = (Byte)GetValue().DateTimeFault;
			// Each flag is shifted in as one bit. After the last step DateTimeFault sits in bit 7
			// and Suti in bit 0, which matches the masks HandleTelegram reads.
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().WorkingDay);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().WorkingDayValid);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().YearValid);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().MonthAndDayValid);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().DayInWeekValid);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().TimeValid);
			binaryInformation[7] = (Byte)((binaryInformation[7] << 1) | (Byte)GetValue().Suti);
			// Only bit 7 of the last byte carries data.
			binaryInformation[8] = (Byte)((Byte)GetValue().QualityOfClock << 7);

			return binaryInformation;
		}

		public override bool HandleTelegram(byte[] payload)
		{
			// A payload of the wrong length is logged and rejected before any byte is read, so the
			// stored value stays unchanged.
			if (payload.Length != GetDataLength())
			{
				_logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			var value = new DPTDateTimeType();
			// Byte 0 is skipped. Byte 1 is the year offset, so 124 decodes to 2024.
			value.Year = payload[1] + _yearCorrection;
			value.Month = payload[2];
			value.Day = payload[3];
			// The shift and the 0x1F mask undo the packing in GetData, so 77 yields day value 2
			// and hour 13.
			value.DayInWeek = (DayInWeek)(payload[4] >> 5);
			value.Hour = payload[4] & 0x1F;
			value.Minutes = payload[5];
			value.Seconds = payload[6];
			value.DateTimeFault = (DateTimeFault)((payload[7] >> 7) & 1);
			value.WorkingDay = (WorkingDay)((payload[7] >> 6) & 1);
			value.WorkingDayValid = (WorkingDayValid)((payload[7] >> 5) & 1);
			value.YearValid = (YearValid)((payload[7] >> 4) & 1);
			value.MonthAndDayValid = (MonthAndDayValid)((payload[7] >> 3) & 1);
			value.DayInWeekValid = (DayInWeekValid)((payload[7] >> 2) & 1);
			value.TimeValid = (TimeValid)((payload[7] >> 1) & 1);
			value.Suti = (Suti)(payload[7] & 1);
			value.QualityOfClock = (QualityOfClock)(payload[8] >> 7);
			return SetValue(value);
		}

		/// <summary>
		/// Determines whe datapoint value is valid.
		/// </summary>
		/// <param name="dataPointType">The data point value.</param>
		/// <returns></returns>
		internal override Boolean ValidateValue(DPTDateTimeType dataPointType)
		{
			// Year is held to 1900–2155 so that year minus 1900 fits a byte. Day is checked only
			// against 1–31, not against the length of the month. Hour 24 passes only as 24:00:00,
			// so 24:30:00 is rejected.
			return ( dataPointType.Year >= _yearCorrection && dataPointType.Year <= _yearCorrection + Byte.MaxValue )
				   && ( dataPointType.Month >= 1 && dataPointType.Month <= 12 )
				   && ( dataPointType.Day >= 1 && dataPointType.Day <= 31 )
				   && ( dataPointType.DayInWeek >= 0 && dataPointType.DayInWeek <= DayInWeek.Sunday )
				   && ( dataPointType.Hour >= 0 && dataPointType.Hour <= 24 )
				   && ( dataPointType.Minutes >= 0 && dataPointType.Minutes <= 59 )
				   && ( dataPointType.Seconds >= 0 && dataPointType.Seconds <= 59 )
				   && ( dataPointType.Hour < 24 || ( dataPointType.Minutes == 0 && dataPointType.Seconds == 0 ) );
		}
	}
}
