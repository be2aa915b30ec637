/*
 * Converts one double to and from a 3-byte telegram: byte 0 is a zero separator and bytes 1 and 2
 * carry the 16-bit float from EncodeF16. The constructor accepts only IDs in AVAILABLE_IDS and
 * stores the ValueLimit that ValidateValue checks. HandleTelegram checks the telegram shape and
 * passes the decoded number to SetValue.
 */
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System.Linq;

namespace TaldaLor.API.Model.Templates
{
    public abstract class DPTFloat16 : SimpleDPT<double>
    {
        private const int DPT_LENGHT_OF_TELEGRAM_IN_BIT = 2 * 8;
        public static string[] AVAILABLE_IDS = new string[]
        {
            // Value_16_Bit
            "9.001", //°C
            "9.002", //ΔK
            "9.003", //K/h
            "9.004", //lux
            "9.005", //m/s
            "9.006", //Pa
            "9.007", //%
            "9.008", //ppm
            "9.009", //m³/h
            "9.00A",
            "9.00B", //V
            "9.00C", //CMP
            "9.00D", //Hz
            "9.00E", //1/s
            "9.00F", //1/min
            "9.010", //s
            "9.011", //ms
            "9.012", //mA
            "9.013", //W/m²
            "DPT305.005", "9.028", "9.020", "DPT310.002", "DPT308.001", "DPT301.003", "9.8", "DPST-14-24", "DPT302.004", "DPST-14-25", "9.025", "DPT307.001", "DPT303.004", "DPT309.001", "9.021", "DPT294.001"
        };

        private static readonly LogManagerFactory _log = LogManager.GetLogger<DPTFloat16>();

        private ValueLimit valueLimit;

        private DPTFloat16() { }

        public DPTFloat16(string id, string name, ValueLimit limit)
        {
            // Only the ID is checked here; the name is taken as given. An unlisted ID logs an
            // error and leaves ID, Name, the limit and the length unset, with no exception.
            if (!AVAILABLE_IDS.Contains(id))
            {
                _log.Error("Given ID '" + id + "' not possible for this datapoint type. Please select one from '" + string.Join(",", AVAILABLE_IDS) + "'");
            }
            else
            {
                ID = id;
                Name = name;
                valueLimit = limit;
                DataLengthInBits = DPT_LENGHT_OF_TELEGRAM_IN_BIT; // 2 * 8 bit
                Value = 0.0;
            }
        }

        internal override bool ValidateValue(double value)
        {
            var result = false;
            // A NaN passes this test because both comparisons are false, which leaves the decision
            // to the encoding check. With MinValue 0 and MaxValue 100, the value 150 fails here.
            if (value < valueLimit.MinValue | value > valueLimit.MaxValue)
            {
                result = false;
            }
            else
            {
                var fValue = value;
                var bytes = fValue.EncodeF16();

                // A value inside the limits is still refused when EncodeF16 returns exactly this
                // byte pair.
                if (bytes[1] == 0b01111111 && bytes[0] == 0b10000000)
                {
                    // value out of range
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        public override byte[] GetData()
        {
            // append leading 0 at byte index 0
            var encodedBytes = GetValue().EncodeF16();
            // The encoded pair {a, b} becomes {0, a, b}, which matches the layout HandleTelegram
            // expects.
            var payload = encodedBytes.PrependByteArray(0b00000000);

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;
            var validPayload = (payload.Length == GetDataLength());
            if (!validPayload)
            {
                _log.Warn("Payload has different length than expected. Payload: " + payload.Length + ". Expected: " + GetDataLength());
            }
            else
            {
                // Any nonzero first byte marks the telegram invalid, so nothing is decoded and
                // false is returned.
                if (payload[0] > 0b00000000)
                {
                    _log.Warn("Payload has no 0-Bit seperator: " + payload[0] + ". Expected: " + 0b00000000);
                    validPayload = false;
                }
            }

            if (validPayload)
            {
                // Bytes 1 and 2 hold the float; byte 0 has already been checked to be zero.
                var subPayload = payload.GetSubArray(1, 2);

                // Value_16_Bit
                result = SetValue(subPayload.DecodeF16());
            }

            return result;
        }
    }
}
