/*
 * Carries a calendar date as a four-byte telegram of day, month and a two-digit year. DPTDateType
 * holds the three numbers and defaults to 1 January 1990. DPTDate writes them out in GetData and
 * reads them back through bit masks in HandleTelegram. ValidateValue limits years to the 1990 to
 * 2089 window that the two-digit year can express.
 */
using System.Diagnostics;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDateType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int day;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int month;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int year;

        /// <summary>
        /// variable day
        /// </summary>
        public int Day
        {
            get => day;
            set => day = value;
        }

        /// <summary>
        /// variable month
        /// </summary>
        public int Month
        {
            get => month;
            set => month = value;
        }

        /// <summary>
        /// variable year
        /// </summary>
        public int Year
        {
            get => year;
            set => year = value;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public DPTDateType()
        {
            // This default is the earliest date ValidateValue accepts.
            Day = 1;
            Month = 1;
            Year = 1990;
        }

        /// <summary>
        /// this function can be called to create a readable representation of the value of this DPT
        /// </summary>
        /// <returns>readable representation of the value of a DPT</returns>
        public override string ToString()
        {
            return string.Format(Constants.Format_DateType, Day, Month, Year);
        }
    }

    public class DPTDate : StructuredDPT<DPTDateType>
    {
        private const int Precision = 24;
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTDate>();

        public DPTDate()
        {
            ID = "11.001";
            Name = "Date";
            DataLengthInBits = 29;
            Value = new DPTDateType();
        }

        public override byte[] GetData()
        {
            var payload = new byte[4];

            payload[0] = 0;
            payload[1] = (byte)GetValue().Day;
            payload[2] = (byte)GetValue().Month;
            // Years before 2000 lose 1900 and later ones lose 2000, so 1995 is sent as 95 and 2024
            // as 24.
            payload[3] = (byte)(GetValue().Year < 2000 ? GetValue().Year - 1900 : GetValue().Year - 2000);

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            // Inverse of GetData: two-digit years 90 to 99 are 1990 to 1999, the others 2000 to 2089.
            var year = payload[3] & 0x7F;
            // The masks keep 5 bits of the day (0 to 31) and 4 of the month (0 to 15), so values
            // ValidateValue rejects, such as day 0 or month 13, can still come out of them.
            var value = new DPTDateType { Day = payload[1] & 0x1F, Month = payload[2] & 0x0F };
            // The year mask allows 0 to 127, so raw values 100 to 127 take the 1900 branch and
            // give 2000 to 2027.
            value.Year = year >= 90 ? 1900 + year : 2000 + year;
            return SetValue(value);
        }

        internal override bool ValidateValue(DPTDateType value)
        {
            if (value.Day < 1 || value.Day > 31)
                return false;

            if (value.Year < 1990)
                return false;

            if (value.Month > 12 || value.Month < 1)
                return false;

            // 2089 is the last year GetData writes as a two-digit value below 90, the threshold
            // HandleTelegram uses to tell the two centuries apart.
            return value.Year <= 2089;
        }
    }
}
