using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT active energy specific value type.
    /// </summary>
    public class DPTTariffActiveEnergyType
    {
        /// <summary>
        /// The active energy value (with sign).
        /// </summary>
        public int ActiveElectricalEnergy { get; set; }

        /// <summary>
        /// The tariff value - numbers from 0 to 254 allowed.
        /// </summary>
        public byte Tariff { get; set; }

        /// <summary>
        /// Valid flag for tariff value.
        /// </summary>
        public Valid TariffDataValid { get; set; }

        /// <summary>
        /// Valid flag for the active energy value.
        /// </summary>
        public Valid ActiveElectricalEnergyDataValid { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTTariffActiveEnergyType()
        {
            // Defaults are an energy of 0 and tariff 0; both valid flags start at the default enum
            // value of Valid.
            ActiveElectricalEnergy = 0;
            Tariff = 0;
            TariffDataValid = default(Valid);
            ActiveElectricalEnergyDataValid = default(Valid);
        }

        /// <summary>
        /// To string override.
        /// </summary>
        /// <returns>A string representation of the current class.</returns>
        public override string ToString()
        {
            // Field order is energy, tariff, tariff flag, energy flag, which differs from the
            // declaration order.
            return string.Format("DPTTariffActiveEnergyType: {0}, {1}, {2}, {3}", ActiveElectricalEnergy, Tariff, TariffDataValid, ActiveElectricalEnergyDataValid);
        }
    }

    /// <summary>
    /// Tariff active energy.
    /// </summary>
    public class DPTTariffActiveEnergy : StructuredDPT<DPTTariffActiveEnergyType>
    {
        #region Fields

        /// <summary>
        /// The datapoint type data length in bits.
        /// </summary>
        private const int DATA_LENGTH_IN_BITS = 48;

        /// <summary>
        /// A log manager instance.
        /// </summary>
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTariffActiveEnergy>();
        #endregion

        #region Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTTariffActiveEnergy()
        {
            // Set the datapoint type ID
            ID = "12.1000";

            // Set the datapoint type name.
            Name = nameof(DPTTariffActiveEnergy);

            // Set the datapoint type data length in bits.
            DataLengthInBits = DATA_LENGTH_IN_BITS; // Six octets.

            // Set a default value.
            Value = new DPTTariffActiveEnergyType();
        }

        /// <summary>
        /// Override the GetData method because of special KNX encoding of the DPT value and the 
        /// special side encoding of bytes in two octet (!BigEndian).
        /// </summary>
        /// <returns>The actual data encoded in an raw telegram payload.</returns>
        public override byte[] GetData()
        {
            // 48 data length bits => 6 data octets behind the leading octet.
            byte[] payload = new byte[(int)(DataLengthInBits / 8) + 1];
            // The signed energy becomes four bytes in two's complement; a negative energy such as
            // -1 encodes as FF FF FF FF.
            byte[] valueToEncode = BitConverter.GetBytes(GetValue().ActiveElectricalEnergy);

            // Check if the BigEndian is used and correct the data encoding to BitEndian.
            if (BitConverter.IsLittleEndian == true)
            {
                // BitConverter follows host byte order, so on little-endian hosts the bytes are
                // reversed to put the most significant byte first on the wire.
                Array.Reverse(valueToEncode);
            }

            // Value encoded in twos complement notation.
            Array.Copy(valueToEncode, 0, payload, 1, 4);

            // Data which is encoded as a parameter.
            payload[5] = GetValue().Tariff;

            // Add some parameters.
            payload[6] = payload[6].IntToBit(1, (int)GetValue().ActiveElectricalEnergyDataValid);
            // Bit 1 of the last octet carries the energy valid flag and bit 0 the tariff flag;
            // both writes go into the same octet, which starts at zero.
            payload[6] = payload[6].IntToBit(0, (int)GetValue().TariffDataValid);
            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTTariffActiveEnergyType();
            value.ActiveElectricalEnergy = payload.DecodeInt32(1);
            value.Tariff = payload[5];
            value.ActiveElectricalEnergyDataValid = (Valid)payload[6].BitIntValue(1);
            value.TariffDataValid = (Valid)payload[6].BitIntValue(0);
            return SetValue(value);
        }

        /// <summary>
        /// Validate if the tariff is between the allowed values of 0 and 254.
        /// </summary>
        /// <param name="value">The new setter value.</param>
        /// <returns>True if condition are met, otherwise false.</returns>
        internal override bool ValidateValue(DPTTariffActiveEnergyType value)
        {
            // Only the tariff is checked: 255 is refused, while the energy value and the flags
            // accept any value.
            return value.Tariff < 255;
        }
        #endregion
    }
}
