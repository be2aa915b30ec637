/*
 * Stores weekday, hour, minutes and seconds in DPTTimeOfDayType and packs them into a four-byte
 * payload. GetData packs them; HandleTelegram unpacks them after rejecting a wrong length, a
 * nonzero first byte, an undefined weekday or failed reserved-bit checks. The decoded value goes
 * to SetValue. ValidateValue limits the clock fields to a 24-hour day.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTimeOfDayType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DayInWeek dayInWeek;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int hours;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int minutes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int seconds;

        public DayInWeek DayInWeek
        {
            get => dayInWeek;
            set => dayInWeek = value;
        }

        public int Hour
        {
            get => hours;
            set => hours = value;
        }

        public int Minutes
        {
            get => minutes;
            set => minutes = value;
        }

        public int Seconds
        {
            get => seconds;
            set => seconds = value;
        }

        public DPTTimeOfDayType()
        {
            // The literal zero converts implicitly to any enum, which is what lets weekday be
            // reset here without a cast.
            DayInWeek = 0;
            Hour = 0;
            Minutes = 0;
            Seconds = 0;
        }

        /// <summary>
        /// Fields are not zero-padded: hour 9, minutes 5 and seconds 3 print as 9:5:3 after the
        /// weekday.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0} {1}:{2}:{3}",
                (object)DayInWeek,
                (object)this.Hour,
                (object)this.Minutes,
                (object)Seconds);
        }
    }

    public class DPTTimeOfDay : StructuredDPT<DPTTimeOfDayType>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTimeOfDay>();

        private const int TIME_OF_DAY_DATA_LENGTH = 24;

        public DPTTimeOfDay()
        {
            ID = "10.001";
            Name = "時刻のみ (ユニバーサルタイム追加)";
            DataLengthInBits = TIME_OF_DAY_DATA_LENGTH;
            Value = new DPTTimeOfDayType();
        }

        public override byte[] GetData()
        {
            byte[] ReVal = new byte[4];

            ReVal[0] = 0;
            // Weekday goes into bits 5 to 7 and hour into bits 0 to 4; weekday 3 and hour 14 give
            // 3<<5 | 14 = 96 + 14 = 110.
            ReVal[1] = (byte)((int)GetValue().DayInWeek << 5 | (int)this.GetValue().Hour & 0x1F);
            // Minutes and seconds are masked to six bits, so the top two bits of bytes 2 and 3 are
            // always zero here.
            ReVal[2] = (byte)((int)this.GetValue().Minutes & 0x3F);
            ReVal[3] = (byte)((int)this.GetValue().Seconds & 0x3F);

            return ReVal;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool ReVal = false;

            if (payload.Length != GetDataLength())
            {
                logger.Warn("Bus telegram data length {0} is wrong, should be {1}", payload.Length, GetDataLength());
                return ReVal;
            }

            if (payload[0] > 0)
            {
                logger.Warn("Bus telegram data {0} exceed bit mask {1}", payload[0], 0);
                return ReVal;
            }

            // The weekday is the top three bits of byte 1; byte 110 gives 110 >> 5 = 3, which must
            // be a defined DayInWeek member.
            if (!Enum.IsDefined(typeof(DayInWeek), (payload[1] >> 5 & 7)))
            {
                logger.Warn("Bus telegram data {0} is not part of enum DayInWeek", payload[1] >> 5 & 7);
                return ReVal;
            }

            // Bytes 2 and 3 must pass CheckReservedBits for bits 6 and 7, the bits GetData leaves
            // clear.
            if (!payload[2].CheckReservedBits(6, 7))
            {
                logger.Warn("Bus telegram data {0} doesn't fit reserved bit mask", payload[2]);
                return ReVal;
            }

            if (!payload[3].CheckReservedBits(6, 7))
            {
                logger.Warn("Bus telegram data {0} doesn't fit reserved bit mask", payload[3]);
                return ReVal;
            }

            DPTTimeOfDayType valueToSetObject = new DPTTimeOfDayType();
            {
                valueToSetObject.DayInWeek = (DayInWeek)(payload[1] >> 5 & 7);
                // These masks alone allow an hour up to 31 and minutes or seconds up to 63;
                // ValidateValue below narrows them to clock ranges.
                valueToSetObject.Hour = payload[1] & 0x1F;
                valueToSetObject.Minutes = payload[2] & 0x3F;
                valueToSetObject.Seconds = payload[3] & 0x3F;

            }

            ReVal = SetValue(valueToSetObject);
            return ReVal;
        }

        internal override bool ValidateValue(DPTTimeOfDayType v)
        {
            bool ReVal = false;
            // Each field must be nonnegative and within its bound: seconds and minutes 0 to 59,
            // hour 0 to 23; the weekday is not checked here.
            var isSec0 =  ((v.Seconds < 0) == false && (v.Seconds <= 59));

            var isHour0 =  ((v.Hour < 0) == false && (v.Hour <= 23));

            var isMin0 = ((v.Minutes < 0) == false && (v.Minutes <= 59));

            ReVal = (isSec0 && isHour0 && isMin0);
            return ReVal;

        }

    }
}
