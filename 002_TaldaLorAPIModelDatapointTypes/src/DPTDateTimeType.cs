/*
 * Holds the fields of one date-and-time value as plain settable properties and does no checking of
 * its own. DPTDateTime packs and unpacks these fields, and its ValidateValue enforces their
 * ranges.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_15_000
	[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "_")]
	public class DPTDateTimeType
	{
		/// <summary>
		/// Full year, such as 2024, not the offset from 1900 used in the payload.
		/// </summary>
		public Int32 Year { get; set; }

		public Int32 Month { get; set; }

		public Int32 Day { get; set; }

		public DayInWeek DayInWeek { get; set; }

		/// <summary>
		/// Hour of day. DPTDateTime also accepts 24 when minutes and seconds are both zero.
		/// </summary>
		public Int32 Hour { get; set; }

		public Int32 Minutes { get; set; }

		public Int32 Seconds { get; set; }

		public DateTimeFault DateTimeFault { get; set; }

		public WorkingDay WorkingDay { get; set; }

		public WorkingDayValid WorkingDayValid { get; set; }

		public YearValid YearValid { get; set; }

		public MonthAndDayValid MonthAndDayValid { get; set; }

		public DayInWeekValid DayInWeekValid { get; set; }

		public TimeValid TimeValid { get; set; }

		public Suti Suti { get; set; }

		public QualityOfClock QualityOfClock { get; set; }

		/// <summary>
		/// Defaults to 1 January 1900 at 00:00:00. That is the lowest year DPTDateTime accepts, and
		/// it encodes as a year byte of zero.
		/// </summary>
		public DPTDateTimeType()
		{
			Year = 1900;
			Month = 1;
			Day = 1;
			DayInWeek = DayInWeek.AnyDay;
			Hour = 0;
			Minutes = 0;
			Seconds = 0;
			DateTimeFault = DateTimeFault.NoFault;
			WorkingDay = WorkingDay.NoWorkingDay;
			WorkingDayValid = WorkingDayValid.WorkingDayValid;
			YearValid = YearValid.YearValid;
			MonthAndDayValid = MonthAndDayValid.MonthAndDayValid;
			DayInWeekValid = DayInWeekValid.DayInWeekValid;
			TimeValid = TimeValid.TimeValid;
			Suti = Suti.StandardTime;
			QualityOfClock = QualityOfClock.NoSynchronisation;
		}

		public override string ToString()
		{
			// Placeholder 0 of the resource format string receives Year and placeholder 15
			// receives QualityOfClock, following declaration order.
			return String.Format(Properties.Resources.DPTDateTimeType, Year, Month, Day, DayInWeek, Hour, Minutes, Seconds, DateTimeFault, WorkingDay, WorkingDayValid,
							YearValid, MonthAndDayValid, DayInWeekValid, TimeValid, Suti, QualityOfClock);
		}
	}
}
