using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT tariff next helper type.
    /// </summary>
    public class DPTTariffNextType
    {
        /// <summary>
        /// The delax time in minutes pointing to the next change in the tariff.
        /// </summary>
        public ushort DelayTime { get; set; }

        /// <summary>
        /// The new tariff value 0-254.
        /// </summary>
        public byte Tariff { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTTariffNextType()
        {
            // A DelayTime of 0 is the state that IsUndefined reports as undefined, so a new
            // instance starts out undefined.
            DelayTime = 0;
            Tariff = 0;
        }

        /// <summary>
        /// Converts a raw data encoded DPTTariffNextType instance to an byte array.
        /// </summary>
        /// <returns>A byte array initialized with the specific values.</returns>
        internal byte[] ToByteArray()
        {
            // 24 data length bits => 3 data octets behind the leading octet.
            byte[] payload = new byte[4];
            // DelayTime is an unsigned 16-bit value, so the delay is 0 to 65535 minutes and takes
            // two bytes.
            byte[] delayTime = BitConverter.GetBytes(DelayTime);

            // Check if the BigEndian is used and correct the data encoding to BitEndian.
            if (BitConverter.IsLittleEndian == true)
            {
                // Reversing on little-endian hosts puts the high byte first; for example, 300
                // minutes (0x012C) becomes 01 2C.
                Array.Reverse(delayTime);
            }

            // Octet 0 stays zero as the leading octet, octets 1 and 2 hold the delay and octet 3
            // holds the tariff, giving four bytes for 24 data bits.
            Array.Copy(delayTime, 0, payload, 1, 2);
            payload[3] = Tariff;
            return payload;
        }

        /// <summary>
        /// FromByteArray.
        /// </summary>
        /// <param name="payload">A byte array to initialize the tariff next helper type.</param>
        internal void FromByteArray(byte[] payload)
        {
            // The caller must pass at least four bytes, because octets 1 to 3 are read here and
            // octet 0 is skipped.
            byte[] intValue;

            // Check if the BigEndian is used and correct the data encoding of the delay time.
            intValue = payload.GetSubArray(1, 2);

            if (BitConverter.IsLittleEndian == true)
            {
                // This mirrors ToByteArray: the high byte comes first on the wire, so bytes 01 2C
                // read back as 300.
                Array.Reverse(intValue);
            }

            DelayTime = BitConverter.ToUInt16(intValue, 0);
            Tariff = payload[3];
        }
    }

    /// <summary>
    /// Tariff next datapoint type.
    /// </summary>
    public class DPTTariffNext : StructuredDPT<DPTTariffNextType>
    {
        #region Fields

        /// <summary>
        /// The datapoint type data length in bits.
        /// </summary>
        private const int DATA_LENGTH_IN_BITS = 24;

        /// <summary>
        /// A log manager instance.
        /// </summary>
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTariffNext>();
        #endregion

        #region Properties

        /// <summary>
        /// An undefined DPTTariffNext value.
        /// A DelayTime of 0 indicates an undefined next tariff value.
        /// </summary>
        public bool IsUndefined
        {
            get
            {
                bool retVal = false;

                // Only the delay is tested: a zero delay counts as undefined whatever the tariff
                // byte holds.
                retVal = GetValue().DelayTime == 0 ? true : false;

                return retVal;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTTariffNext()
        {
            // Set the datapoint type ID
            ID = "17.1000";

            // Set the datapoint type name.
            Name = nameof(DPTTariffNext);

            // Set the datapoint type data length in bits.
            DataLengthInBits = DATA_LENGTH_IN_BITS;

            // Set a default value.
            Value = new DPTTariffNextType();
        }

        /// <summary>
        /// Override the GetData method because of special KNX encoding of the DPT value and the 
        /// special side encoding of bytes in two octet (!BigEndian).
        /// </summary>
        /// <returns>The actual data encoded in a raw telegram payload.</returns>
        public override byte[] GetData()
        {
            // ToByteArray already writes the leading zero octet, so no extra framing is added
            // here.
            DPTTariffNextType tariffNext = GetValue();

            // The delay time and the next tariff encoded as raw payload.
            return tariffNext.ToByteArray();
        }

        /// <summary>
        /// Handles a raw data incomming telegram and sets the values of the DPT.
        /// </summary>
        /// <param name="payload">The received DPT raw data.</param>
        /// <returns>True if successfull, otherwise false.</returns>
        public override bool HandleTelegram(byte[] payload)
        {
            bool retVal = false;
            DPTTariffNextType tariffNext;

            // The length must match exactly before any octet is indexed, so too short a payload is
            // caught here before FromByteArray reads octets 1 to 3.
            if (payload.Length != GetDataLength())
            {
                logger.Warn("The payload length and data length value does not correspond. Payload length is {0} and expected is {1}.", payload.Length, GetDataLength());
            }
            else if (payload[0] > 0)
            {
                // The leading octet must be zero; any other value rejects the telegram and leaves
                // the current value unchanged.
                logger.Warn("Not initialized or invalid raw payload has occured. Value is {0}, expected value is {1}", payload[0], 0);
            }
            else
            {
                // Create a new type and initialize it with the raw payload value.
                tariffNext = new DPTTariffNextType();
                // The decoded value still goes through SetValue, so a tariff of 255 arriving on
                // the bus is refused by ValidateValue.
                tariffNext.FromByteArray(payload);

                // Set the type.
                retVal = SetValue(tariffNext);
            }

            // False is returned on a length mismatch, a nonzero leading octet or a rejected value.
            return retVal;
        }

        /// <summary>
        /// Validate if the tariff is between the allowed values of 0 and 254.
        /// </summary>
        /// <param name="value">The new setter value.</param>
        /// <returns>True if condition are met, otherwise false.</returns>
        internal override bool ValidateValue(DPTTariffNextType value)
        {
            // A delay of 0 is accepted here even though IsUndefined treats it as undefined; only a
            // tariff of 255 is refused.
            return value.Tariff < 255;
        }
        #endregion
    }
}
