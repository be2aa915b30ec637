using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// 4-Octet signed value.
    /// </summary>
    public abstract class DPTInt32 : SimpleDPT<Int32>
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTInt32>();

        /// <summary>
        /// All available IDs for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_IDS = new string[]
        {
            "13.000", // Counter Pulses
            "13.001", // Flow Rate m/m
            "13.010", // Active Energy
            "13.011", // Apparant Energy
            "13.012", // Reactive Energy
            "13.013", // Active Energy kWh
            "13.014", // Apparant Energy kVAh
            "13.015", // Reactive Energy kVARh
            "13.016", // Active Energy MWh
            "13.100", // Long DeltaTimeSec
            "13.1200" // Deltatime ms
            , "14.084", "232.000", "12.1201", "165.001", "12.1200"
        };

        /// <summary>
        /// The length of the DPT.
        /// </summary>
        private const int DataLengthOfDPT = 32;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private DPTInt32()
        {
        }

        /// <summary>
        /// Base implementation for all 4-Octet signed values.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        public DPTInt32(string id, string name)
        {
            // First, validate ID
            if (!AVAILABLE_IDS.Contains(id))
            {
                // An unknown ID only logs and returns, leaving the instance with default ID, name
                // and length.
                _logger.Error("Unable to create instance of 'DPTInt32' because of an invalid ID: '{0}'",
                    id);
                return;
            }

            // Initialize values
            ID = id;
            Name = name;
            // The value occupies 32 bits; the payload adds one leading zero byte, five bytes in
            // all.
            DataLengthInBits = 32;
            Value = 0;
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
                        // A negative value is sent in two's complement, so -1 becomes FF FF FF FF
                        // after the zero prefix.
                        data = BitConverter.GetBytes(GetValue());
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

            // For example, 1000 is sent as 00 00 00 03 E8.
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
                // The leading byte must be zero, mirroring GetData; otherwise the telegram is
                // rejected without changing the value.
                if (payload[0] > 0)
                {
                    _logger.Warn("Invalid first payload byte. Given: {0}; but expected {1}", payload[0], 0);
                    return false;
                }

                var subData = payload.GetSubArray(1, payload.Length - 1);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(subData);
                }

                // The four bytes are read as a signed big-endian integer once reordered, so FF FF
                // FF FF reads as -1.
                result = SetValue(BitConverter.ToInt32(subData, 0));
            }
            else
            {
                _logger.Warn("Payload size out of bounds. Given: {0}; but expected {1}", payload.Length, GetDataLength());
            }

            return result;
        }
    }
}
