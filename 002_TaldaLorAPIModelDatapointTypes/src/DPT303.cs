/*
 * Maps a solar hot water controller status between three booleans and a two-byte telegram.
 * DPTStatusSDHWCType packs the flags into the low three bits of one byte and unpacks them again.
 * DPTStatusSDHWC puts that byte second in the outgoing array. On receive it checks the length and
 * value ranges, unpacks into a fresh instance and passes it to SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Status of a solar domestic hot water controller (DPT303)
    /// </summary>
    public class DPTStatusSDHWCType
    {
        public bool Fault { get; set; }
        public bool SDHWLoadActive { get; set; }
        public bool SolarLoadSufficient { get; set; }

        /// <summary>
        /// Fault goes to bit 0, SDHWLoadActive to bit 1 and SolarLoadSufficient to bit 2, so with
        /// Fault and SolarLoadSufficient set the result is 1 + 4 = 5. Higher bits stay zero.
        /// </summary>
        internal byte Serialize()
        {
            byte state = 0;
            state = Extensions.BoolToBit(state, 2, SolarLoadSufficient);
            state = Extensions.BoolToBit(state, 1, SDHWLoadActive);
            state = Extensions.BoolToBit(state, 0, Fault);

            return state;
        }

        /// <summary>
        /// Exact inverse of Serialize. Bits 3 to 7 are ignored, so a caller that must reject them
        /// has to check first, as HandleTelegram does.
        /// </summary>
        internal void Deserialize(byte data)
        {
            SolarLoadSufficient = Extensions.BitBoolValue(data, 2);
            SDHWLoadActive = Extensions.BitBoolValue(data, 1);
            Fault = Extensions.BitBoolValue(data, 0);
        }
    }

    /// <summary>
    /// Status of a solar domestic hot water controller (DPT303)
    /// A status message of the solar DHW controller
    /// </summary>
    public class DPTStatusSDHWC : StructuredDPT<DPTStatusSDHWCType>
    {
        private const int _dataLengthInBits = 8;

        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTStatusSDHWC>();

        public DPTStatusSDHWC() : base()
        {
            ID = "303.100";
            Name = "DPT_Status_SDHW";
            DataLengthInBits = _dataLengthInBits; // 1st Bit: fault status / 2nd Bit: SDHW load active / 3rd Bit: solar load sufficient

            Value = new DPTStatusSDHWCType();
        }

        public override byte[] GetData()
        {
            // The first byte is left at zero, matching HandleTelegram's rule that payload[0] must
            // be 0.
            var data = new byte[2];
            data[1] = (Value as DPTStatusSDHWCType).Serialize();

            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            if (payload.Length != GetDataLength())
            {
                _logger.Warn("Payload length is different to the data length. Payload:{0} Datalength:{1}", payload.Length, GetDataLength());
                return result;
            }

            if (payload[0] > 0)
            {
                _logger.Warn("This type is restricted to up to {1} reserved bit for the first data byte. '{0}' exceeding this should not happen", payload[0], 0);
                return result;
            }

            // Three flag bits give at most 7; any higher bit fails the telegram without changing
            // the stored value.
            if (payload[1] > 7)
            {
                _logger.Warn("This type is restricted to 3 bits of data. '{0}' exceeding this should not happen", payload[1]);
                return result;
            }

            var value = new DPTStatusSDHWCType();
            value.Deserialize(payload[1]);
            result = SetValue(value);

            return result;
        }
    }
}
