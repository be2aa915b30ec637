/*
 * Converts a sun blind actuator status between a DPTStatusSABType and a four-byte telegram. Bytes
 * 0 and 2 carry single-bit flags, while bytes 1 and 3 carry height and slat positions scaled
 * between the 0..255 byte range and 0..100 percent. HandleTelegram rejects any length other than
 * four and hands a newly built value to SetValue. GetData reads the current value through GetValue
 * and rebuilds the same layout.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Status of a sun blind actuator (DPT301)
    /// A response of a slat or roller blind actuator, showing e.g. the current position, if data are valid, or device status
    /// </summary>
    public class DPTStatusSAB : StructuredDPT<DPTStatusSABType>
    {
        private const int _dataLengthInBits = 32;
        /// <summary>
        /// 32 bits give 4 bytes, used both to size GetData's array and to check the incoming
        /// length.
        /// </summary>
        private const int DataLengthInBytes = _dataLengthInBits / 8;
        private const int _maxByteValue = 255;
        private const int _maxPosition = 100;

        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTStatusSAB>();

        public DPTStatusSAB() : base()
        {
            ID = "301.001";
            Name = "DPT_State_SAB";
            DataLengthInBits = _dataLengthInBits;	// 4 Bytes

            Value = new DPTStatusSABType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // Inverse of GetData's four bytes: flags in 0 (Failure at bit 7 down to WeatherAlarm at
            // bit 0) and 2, positions in 1 and 3.
            if (payload.Length != DataLengthInBytes)
            {
                _logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, DataLengthInBytes);
                return false;
            }

            var value = new DPTStatusSABType();
            value.Failure = payload[0].BitBoolValue(7);
            value.ValidHeightPos = payload[0].BitBoolValue(6);
            value.ValidSlatsPos = payload[0].BitBoolValue(5);
            value.DriveState = (DriveState)payload[0].BitIntValue(4);
            value.Locked = payload[0].BitBoolValue(3);
            value.LocalOverride = payload[0].BitBoolValue(2);
            value.Forced = payload[0].BitBoolValue(1);
            value.WeatherAlarm = payload[0].BitBoolValue(0);
            // Scales 0..255 to 0..100 in decimal: a byte of 128 gives 12800 / 255 = 50.196...,
            // which rounds to 50.
            value.HeightPosition = (byte)Math.Round(payload[1] * (decimal)_maxPosition / _maxByteValue);
            value.UpperEndPos = payload[2].BitBoolValue(4);
            value.LowerEndPos = payload[2].BitBoolValue(3);
            value.LowerPredefPos = payload[2].BitBoolValue(2);
            value.TargetSPosRestrict = payload[2].BitBoolValue(1);
            value.TargetHPosRestrict = payload[2].BitBoolValue(0);
            value.SlatsPosition = (byte)Math.Round(payload[3] * (decimal)_maxPosition / _maxByteValue);
            return SetValue(value);
        }

        public override byte[] GetData()
        {
            var typedValue = GetValue();
            var data = new byte[DataLengthInBytes];
            data[0] = BitConverter.GetBytes(typedValue.Failure)[0];
            // Each shift moves every bit placed so far up by one. After the seven shifts Failure,
            // written first, ends at bit 7, and WeatherAlarm, written last, sits at bit 0.
            // BitConverter.GetBytes on a bool yields a single byte of 1 or 0.
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.ValidHeightPos)[0];
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.ValidSlatsPos)[0];
            data[0] <<= 1;
            data[0] |= (byte)typedValue.DriveState;
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.Locked)[0];
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.LocalOverride)[0];
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.Forced)[0];
            data[0] <<= 1;
            data[0] |= BitConverter.GetBytes(typedValue.WeatherAlarm)[0];

            // Only five flags live in byte 2, so UpperEndPos lands at bit 4 and bits 5 to 7 stay
            // zero.
            data[2] = BitConverter.GetBytes(typedValue.UpperEndPos)[0];
            data[2] <<= 1;
            data[2] |= BitConverter.GetBytes(typedValue.LowerEndPos)[0];
            data[2] <<= 1;
            data[2] |= BitConverter.GetBytes(typedValue.LowerPredefPos)[0];
            data[2] <<= 1;
            data[2] |= BitConverter.GetBytes(typedValue.TargetSPosRestrict)[0];
            data[2] <<= 1;
            data[2] |= BitConverter.GetBytes(typedValue.TargetHPosRestrict)[0];

            // Inverse scaling to 0..255. Math.Round on decimal rounds halves to even, so 50 gives
            // 12750 / 100 = 127.5, which becomes 128, and HandleTelegram reads that back as 50. A
            // result above 255 makes the explicit decimal-to-byte cast throw OverflowException.
            data[1] = (byte)Math.Round((decimal)(typedValue.HeightPosition * _maxByteValue) / _maxPosition);
            data[3] = (byte)Math.Round((decimal)(typedValue.SlatsPosition * _maxByteValue) / _maxPosition);

            return data;
        }
    }
}
