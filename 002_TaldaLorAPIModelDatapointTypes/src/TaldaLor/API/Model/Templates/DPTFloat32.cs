using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// 4-Octet float value (IEEE 754)
    /// </summary>
    public abstract class DPTFloat32 : SimpleDPT<float>
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTFloat32>();

        /// <summary>
        /// All available IDs for this DPT base type.
        /// </summary>
        public static string[] AVAILABLE_IDS = new string[]
        {
            "14.000", // Acceleration
            "14.001", // Acceleration Angular
            "14.002", // Activation Energy
            "14.003", // Activity (1/s)
            "14.004", // Mol
            "14.005", // Amplitude
            "14.006", // Angle, radian
            "14.007", // Angle, degree
            "14.008", // Angular Momentum
            "14.009", // Angular Velocity
            "14.010", // Area
            "14.011", // Capacitance
            "14.012", // Charge Density (Surface)
            "14.013", // Charge Density (Volume)
            "14.014", // Compressibility
            "14.015", // Conductance
            "14.016", // Conductivity
            "14.017", // Density
            "14.018", // Electric Charge
            "14.019", // Electric Current
            "14.020", // Electric Current Density
            "14.021", // Electric Dipole Moment
            "14.022", // Electric Displacement
            "14.023", // Electric Field Strength
            "14.024", // Electric Flux
            "14.025", // Electric Flux Density
            "14.026", // Electric Polarization
            "14.027", // Electric Potential
            "14.028", // Electric Potential Difference
            "14.029", // Elektromagnetic Moment
            "14.030", // Electromotive Force
            "14.031", // Energy
            "14.032", // Force
            "14.033", // Frequency
            "14.034", // Angular Frequency
            "14.035", // Heat Capacity
            "14.036", // Heat Flow Rate
            "14.037", // Heat Quantity
            "14.038", // Impedance
            "14.039", // Length
            "14.040", // Light Quantity
            "14.041", // Luminance
            "14.042", // Luminous Flux
            "14.043", // Luminous Intensity
            "14.044", // Magnetic Field Strength
            "14.045", // Magnetic Flux
            "14.046", // Magnetic Flux Density
            "14.047", // Magnetic Moment
            "14.048", // Magnetic Polarization
            "14.049", // Magnetization
            "14.050", // MagnetomotiveForce
            "14.051", // Mass
            "14.052", // Mass Flux
            "14.053", // Momentum
            "14.054", // Phase Angle, radians
            "14.055", // Phase Angle, degree
            "14.056", // Power
            "14.057", // Power Factor
            "14.058", // Pressure
            "14.059", // Reactance
            "14.060", // Resistance
            "14.061", // Resistivity
            "14.062", // SelfInductance
            "14.063", // SolidAngle
            "14.064", // Sound Intensity
            "14.065", // Speed
            "14.066", // Stress
            "14.067", // Surface Tension
            "14.068", // Common Temperature
            "14.069", // Absolute Temperature
            "14.070", // Temperature Difference
            "14.071", // Thermal Capacity
            "14.072", // Thermal Conductivity
            "14.073", // Thermoelectric Power
            "14.074", // Time
            "14.075", // Torque
            "14.076", // Volume
            "14.077", // Volume Flux
            "14.078", // Weight
            "14.079", // Work
            "DPT304.001", "DPT305.003", "DPT304.007", "DPT303.003", "DPT296.002", "DPT305.007", "DPT302.007", "DPT306.008", "DPT303.006", "DPT303.010", "DPT295.005", "DPT305.008", "DPT304.012", "DPT297.002", "DPT303.001", "DPT306.006", "DPT288.011", "DPT304.004", "DPT289.010", "DPT301.004", "DPT303.002", "DPT292.014", "DPT302.001", "DPT302.005", "DPT305.009", "DPT303.005", "DPT304.003", "DPT298.004", "DPT305.004", "DPT310.005", "DPT302.008", "DPT306.011", "DPT302.031", "14.075", "DPT301.006", "DPT289.003", "DPT294.004", "DPT302.003", "DPT303.009", "DPT302.026", "DPT302.011", "DPT304.002", "DPT291.007", "DPT305.013", "DPT305.002", "DPT303.022", "DPT304.005", "DPT292.001", "DPT310.001", "DPT310.004", "DPT308.002", "DPT305.014", "DPT305.006", "DPT305.001", "DPT302.032", "DPT307.006", "DPT303.023", "14.076", "DPT304.006", "DPT304.008", "DPT297.001", "DPT289.011", "DPT292.006", "DPT306.004", "14.078", "DPT310.003", "DPT299.005", "DPT305.010", "14.077", "DPT299.001", "DPT300.005", "14.079", "DPT296.007", "DPT303.008", "DPT303.007"
        };

        /// <summary>
        /// The length of the DPT.
        /// </summary>
        private const int DataLengthOfDPT = 32;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private DPTFloat32()
        {
        }

        /// <summary>
        /// Base implementation for all 4-Octet float values.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        public DPTFloat32(string id, string name)
        {
            // First, validate id
            if (!AVAILABLE_IDS.Contains(id))
            {
                // An unknown ID only logs and returns, so the object is still created but keeps
                // its default ID, name, length and value; callers cannot tell from the constructor
                // that it failed.
                _logger.Error("Unable to create instance of 'DPTFloat32' because of an invalid ID: '{0}'",
                    id);
                return;
            }

            // Initialize values
            ID = id;
            // The name is stored without any check against a list of names, unlike the 16-bit
            // types.
            Name = name;
            // The length is stated in bits and excludes the leading zero byte that GetData adds
            // and HandleTelegram expects.
            DataLengthInBits = 32;
            Value = 0f;
        }

        /// <summary>
        /// Internal method to validate the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>True</c> if the value is valid, <c>false</c> otherwise.</returns>
        internal override bool ValidateValue(float value)
        {
            // Every float is accepted here, including NaN and infinities, so SetValue never
            // rejects a value on range grounds for this type.
            return true;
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
                        // BitConverter returns the four bytes in machine order, so on a
                        // little-endian host they are reversed below to send the most significant
                        // byte first.
                        data = BitConverter.GetBytes(GetValue());
                        if (BitConverter.IsLittleEndian)
                        {
                            reverseBytes = true;
                        }

                        break;
                    }
            }

            // Reversal happens after the switch so that it applies to whatever bytes the case
            // produced.
            if (reverseBytes)
            {
                Array.Reverse(data);
            }

            // The bus value is preceded by one zero byte, so 1.0f becomes 00 3F 80 00 00, five
            // bytes in all.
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
            // Only an exact length is accepted; a shorter or longer payload is logged and the
            // current value is left unchanged.
            if (payload.Length == GetDataLength())
            {
                // The leading byte must be zero, matching the byte GetData prepends; any other
                // value rejects the whole telegram.
                if (payload[0] > 0)
                {
                    _logger.Warn("Invalid first payload byte. Given: {0}; but expected {1}", payload[0], 0);
                    return false;
                }

                // The remaining bytes arrive most significant first and are put back into machine
                // order before conversion.
                var subData = payload.GetSubArray(1, payload.Length - 1);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(subData);
                }

                // The result reflects SetValue, so a value that fails validation returns false
                // even though the payload was well formed.
                result = SetValue(BitConverter.ToSingle(subData, 0));
            }
            else
            {
                _logger.Warn("Payload size out of bounds. Given: {0}; but expected {1}", payload.Length, GetDataLength());
            }

            return result;
        }
    }
}
