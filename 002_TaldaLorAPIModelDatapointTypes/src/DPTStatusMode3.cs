/*
 * Converts a status-and-mode value between the object that StructuredDPT stores and a two-byte
 * array whose byte 1 holds one octet. GetData packs five status flags into bits 7 to 3 and the
 * mode into bits 0 to 2. HandleTelegram reverses that layout. It first checks the array length,
 * requires byte 0 to be zero and requires the mode bits to be a defined StatusModeMode, then
 * passes the decoded object to SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Status value with five flags and an operating mode. On the wire it is one octet, carried in
    /// byte 1 of a two-byte array.
    /// </summary>
    public class DPTStatusMode3 : StructuredDPT<DPTStatusMode3Type>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTStatusMode3>();
        private const int bitLength = 8; //8 bits needed
        public DPTStatusMode3()
        {
            ID = "21.101";
            Name = "DPTStatusMode3";
            DataLengthInBits = 8;
            Value = new DPTStatusMode3Type();
        }

        public override byte[] GetData()
        {
            // Each step shifts the bits built so far left and ORs in the next field, so StatusA
            // ends at bit 7 and StatusE at bit 3. The final shift of three leaves bits 0 to 2 for
            // Mode. Example: A=1, B=0, C=1, D=0, E=0 gives 20 before the last shift and 160 after
            // it, and Mode 2 makes 162 (0xA2).
            int bits = (byte)GetValue().StatusA;
            bits = bits << 1 | (byte)GetValue().StatusB;
            bits = bits << 1 | (byte)GetValue().StatusC;
            bits = bits << 1 | (byte)GetValue().StatusD;
            bits = bits << 1 | (byte)GetValue().StatusE;
            // The layout assumes each status is 0 or 1 and Mode is below 8. A larger value would
            // spill into neighbouring bits or push the total past 255, where Convert.ToByte throws
            // OverflowException.
            bits = bits << 3 | (byte)GetValue().Mode;

            // Byte 0 stays zero, which is what HandleTelegram demands of incoming data.
            var dataByte = new byte[2];
            dataByte[1] = System.Convert.ToByte(bits);
            byte[] data = dataByte;

            return data;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            // Every rejected case logs a warning and returns false without calling SetValue.
            if (payload.Length != GetDataLength())
            {
                logger.Warn("Payload length ({0}) is not the defined data length of this datatype ({1}).", payload.Length, GetDataLength());
                result = false;
            }
            else
            {
                if (payload[0] > 0x0)
                {
                    logger.Warn("Payload[0] ({0}) exceeds the max. possible value (255=1octett) for defined data length of this datatype ({1}).", payload[0], 0x0);
                    result = false;
                }
                else if (System.Enum.IsDefined(typeof(StatusModeMode), payload[1] & 7))
                {
                    // Each flag is read back from the bit GetData wrote it to, so assignment order
                    // has no effect. Example: 0xA2 yields StatusA=1, StatusC=1 and Mode 2.
                    var telegram = new DPTStatusMode3Type();

                    telegram.StatusB = (StatusModeStatus)(payload[1] >> 6 & 0x01);
                    telegram.StatusC = (StatusModeStatus)(payload[1] >> 5 & 0x01);
                    telegram.StatusD = (StatusModeStatus)(payload[1] >> 4 & 0x01);
                    telegram.StatusA = (StatusModeStatus)(payload[1] >> 7 & 0x01);
                    telegram.Mode = (StatusModeMode)(payload[1] & 7);
                    telegram.StatusE = (StatusModeStatus)(payload[1] >> 3 & 0x01);
                    // The method returns whatever SetValue returns.
                    result = SetValue(telegram);
                }
                else
                {
                    logger.Warn("Value of Payload (Mode: {0}) is not a defined part of the DPTStatusMode3.", payload[1] & 7);
                    result = false;
                }


            }
            return result;
        }

        /// <summary>
        /// Accepts every value, so only HandleTelegram limits what is decoded.
        /// </summary>
        internal override bool ValidateValue(DPTStatusMode3Type value)
        {
            return true;
        }
    }
}
