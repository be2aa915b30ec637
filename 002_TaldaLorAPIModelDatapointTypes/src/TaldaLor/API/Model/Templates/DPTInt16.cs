using System;
using System.Linq;
using System.Text;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// 2-Octet signed value. Can be manipulated by a divisor (remove decimal places) if desired and set in the model
    /// elements. The value will then be send divided by this value. On read, the value will be multiplicated with
    /// the divisor too.
    /// </summary>
    public abstract class DPTInt16 : SimpleDPT<double>
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTInt16>();

        /// <summary>
        /// All available IDs for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_IDS = new string[]
        {
            "8.000", // Percent
            "8.001", // PulseUnsigned 8
            "8.010", // Percent V16
            "8.011", // Rotation Angle
            "8.012", // Length
            "8.020", // Tempo
            "8.021", // LongDeltaTimeSec
            "8.03", // Value Angle,
            "8.04", // PercentU8
            "8.002", "8.003", "8.004", "8.005", "8.006", "8.007", "201.100", "14.019", "DPST-5-11"
        };

        /// <summary>
        /// All available names for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_NAMES = new string[]
        {
            "Percent", // 8.000
            "Pulse Unsigned 8", // 8.001,
            "Percent V16", // 8.010
            "Rotation Angle", // 8.011
            "Length", // 8.012
            "Tempo", // 8.020
            "Long Delta Time Sec", // 8.021
            "Victor Angle", // 8.030
            "Percent U8" // 8.040
            , "DPT_DeltaTimeMsec", "DPT_DeltaTime10Msec", "DPT_DeltaTime100Msec", "DPT_DeltaTimeSec", "DPT_DeltaTimeMin", "DPT_DeltaTimeHrs", "カウンター値16ビット符号付き", "DPT_Percent_V16", "length (mm)"
        };

        /// <summary>
        /// The length of the DPT.
        /// </summary>
        private const int DataLengthOfDPT = 16;

        /// <summary>
        /// The factor.
        /// </summary>
        private float Factor;

        /// <summary>
        /// The limits.
        /// </summary>
        private ValueLimit Limits;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private DPTInt16()
        {
        }

        /// <summary>
        /// Base implementation for all 2-Octet signed values.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The datapoint name.</param>
        /// <param name="factor">The factor to be used when reading and writing values.</param>
        /// <param name="limits">The limits as expected by the KNX and by the API.</param>
        public DPTInt16(string id, string name, float factor, ValueLimit limits)
        {
            // First, validate ID
            if (!AVAILABLE_IDS.Contains(id))
            {
                // An invalid ID or name leaves Factor at zero and Limits at its default, so later
                // reads and writes on such an instance work with those defaults.
                _logger.Error("Unable to create instance of 'DPTInt16' because of an invalid ID: '{0}'", id);
                return;
            }

            // Validate name
            if (!AVAILABLE_NAMES.Contains(name))
            {
                // The name must be one of AVAILABLE_NAMES exactly, including spacing, for example
                // "Percent V16".
                _logger.Error("Unable to create instance of 'DPTInt16' because of an invalid name: '{0}'",
                    name);
                return;
            }

            // Initialize values
            ID = id;
            Name = name;
            Factor = factor;
            Limits = limits;
            // Sixteen bits of value; the transmitted payload is one byte longer because of the
            // leading zero.
            DataLengthInBits = 16;
            Value = 0.0;
        }

        /// <summary>
        /// Gets the byte representation of the current value.
        /// </summary>
        /// <returns>The bytes.</returns>
        public override byte[] GetData()
        {
            byte[] data = null;
            var reverseBytes = false;
            switch (0)
            {
                case 0:
                    {
                        // The value is multiplied by Factor and rounded to the nearest integer;
                        // with Factor 100, 12.34 is sent as 1234. Convert.ToInt16 throws
                        // OverflowException if the product lies outside -32768 to 32767.
                        data = BitConverter.GetBytes(Convert.ToInt16(GetValue() * Factor));
                        if (BitConverter.IsLittleEndian)
                        {
                            reverseBytes = true;
                        }

                        break;
                    }
            }

            if (reverseBytes)
            {
                Array.Reverse(data);
            }

            // For example, 1234 is sent as 00 04 D2.
            return data.PrependByteArray(0x00);
        }

        /// <summary>
        /// Parses the given telegram payload can handle it.
        /// 
        /// In addition, it sets the internal value in an API model like manner. I.e. use this method to let the API
        /// handle the incoming value such as <see cref="GetValue"/> to get this value.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <returns>
        /// <c>True</c> if the payload is handled and processed, <c>false</c> otherwise.
        /// </returns>
        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;
            if (payload.Length == GetDataLength())
            {
                if (payload[0] > 0)
                {
                    _logger.Warn("Invalid first payload byte. Given: {0}; but expected {1}", payload[0], 0);
                    return false;
                }

                // The two value bytes arrive most significant first and are swapped into machine
                // order on little-endian hosts.
                var subData = payload.GetSubArray(1, payload.Length - 1);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(subData);
                }

                var rawValue = BitConverter.ToInt16(subData, 0);
                // The raw integer is divided by Factor; with Factor 100, a raw 1234 becomes 12.34.
                // A zero Factor yields infinity or NaN instead of throwing, because the division
                // is in floating point.
                result = SetValue(rawValue / Factor);
            }
            else
            {
                _logger.Warn("Payload size out of bounds. Given: {0}; but expected {1}", payload.Length, GetDataLength());
            }

            return result;
        }

        /// <summary>
        /// Internal method to validate the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>True</c> if the value is valid, <c>false</c> otherwise.</returns>
        internal override bool ValidateValue(double value)
        {
            // Both limits are inclusive, and the comparison is made on the scaled value, not the
            // raw bus integer.
            return value >= Limits.MinValue && value <= Limits.MaxValue;
        }
    }
}
