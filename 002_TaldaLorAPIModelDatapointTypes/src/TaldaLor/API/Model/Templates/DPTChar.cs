/*
 * Maps a single character to and from a two-byte telegram. GetData puts the character code in byte
 * 1 behind a zero byte 0. HandleTelegram checks the length and that zero byte through
 * ValidatePayload before decoding byte 1 and passing it to SetValue. The constructor accepts only
 * the listed IDs and names and sets the 8-bit data length.
 */
using System;
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Common.Utils.CommonLogging;
using System.Linq;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public abstract class DPTChar : SimpleDPT<char>
    {
        private const int DPT_LENGTH_OF_TELEGRAM_IN_BIT = 8;
        public static string[] AVAILABLE_IDS = new string[] { "3.007", "4", "219.001", "160.001" };
        public static string[] AVAILABLE_NAMES = new string[] { "3-Byte", "ASCII character", "DPT_Char_8859_1", "DPT_StringAsciiValue" };

        private static readonly LogManagerFactory _log = LogManager.GetLogger<DPTChar>();

        public DPTChar(string id, string name)
        {
            // An unlisted ID or name only logs an error. ID, Name, DataLengthInBits and Value then
            // stay unset, and no exception is thrown.
            if (!AVAILABLE_IDS.Contains(id))
            {
                _log.Error("Given ID '" + id + "' not possible for this datapoint type. Please select one from '" + string.Join(",", AVAILABLE_IDS) + "'");
            }
            else if (!AVAILABLE_NAMES.Contains(name))
            {
                _log.Error("Given name '" + name + "' not possible for this datapoint type. Please select one from '" + string.Join(",", AVAILABLE_NAMES) + "'");
            }
            else
            {
                ID = id;
                Name = name;
                DataLengthInBits = DPT_LENGTH_OF_TELEGRAM_IN_BIT; // 8 bit
                Value = default(char);
            }
        }
        public override byte[] GetData()
        {
            var payload = new byte[2];

            // Convert.ToByte throws OverflowException for a character above 255, so only codes 0
            // to 255 can be encoded; for example 'A' gives {0, 65}.
            payload[1] = System.Convert.ToByte(Value);

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;
            if (!ValidatePayload(payload))
                result = false;
            else
                result = SetValue(Convert.ToChar(payload[1]));

            return result;
        }

        /// <summary>
        /// This validation depends on the various datapoint type. This validation is the basic validation which is extended
        /// by the specific datapoint type.
        /// </summary>
        /// <param name="payload">The payload to validate</param>
        /// <returns>True if payload is valid</returns>
        protected virtual bool ValidatePayload(byte[] payload)
        {
            bool result;
            if (payload.Length != GetDataLength())
            {
                _log.Warn("Payload has different length than expected. Payload: " + payload.Length + ", Expected: " + GetDataLength());
                result = false;
            }
            else
            {
                // Any nonzero first byte is refused, for example {1, 65}, even when the length is
                // correct.
                if (payload[0] > 0b00000000) // 0-Bit
                {
                    _log.Warn("Payload has no 0-Bit seperator: " + payload[0] + ", expected: " + 0b00000000);
                    result = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
