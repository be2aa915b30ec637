/*
 * Converts between a five-byte payload and a value object holding a mask bit and a value bit for
 * each of sixteen outputs. The constructor sets the type's identity and a default value. GetData
 * packs the current value into bytes. HandleTelegram does the reverse: it checks the payload,
 * fills a fresh object and stores it through SetValue. Both methods use the same bit layout, so a
 * payload from GetData decodes back to the same value.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT_CombinedInfoOnOff (DPT 239.001)  
    /// Value Type : DPTCombinedInfoOnOffType
    /// Format     : 4 byte
    /// </summary>
    public class DPTCombinedInfoOnOff : StructuredDPT<DPTCombinedInfoOnOffType>
    {
        /// <summary>
        /// LogManagerFactory object for Log4Net Logging Framework
        /// </summary>
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTCombinedInfoOnOff>();

        /// <summary>
        /// Constant for the length of the complete dpt
        /// </summary>
        private const int TotalLengthInBits = 32;

        /// <summary>
        /// Constructor of the class DPTCombinedInfoOnOff  
        /// Initializes all the necessary properties of the class
        /// </summary>
        public DPTCombinedInfoOnOff()
        {
            ID = LabelsDPTTypeV2.DPT_CombinedInfoOnOffID;
            Name = LabelsDPTTypeV2.DPT_CombinedInfoOnOffName;
            // Thirty-two bits are the four packed bytes: two of mask bits and two of value bits.
            DataLengthInBits = TotalLengthInBits;
            // Gives GetData a value to pack before any telegram has been handled.
            Value = new DPTCombinedInfoOnOffType();
        }

        /// <summary>
        /// Builds a new payload for the dpt 239.001  
        /// Put the outputs and their masks inside an array of bytes and returns it  
        /// </summary>
        /// <returns> A byte array that contains the setted value in the 239.001 format </returns>
        public override byte[] GetData()
        {
            // The layout is byte 0 fixed at zero, bytes 1 and 2 the mask bits, and bytes 3 and 4
            // the value bits.
            byte[] array = new byte[5];
            // The leading byte is always zero, and HandleTelegram rejects a payload whose first
            // byte is not zero.
            array[0] = 0;

            // The first output written ends up in the most significant bit after the seven later
            // shifts. For example, if only Output16 and Output9 have mask 1, the byte goes 1, 2, 4
            // through to 0x80, and the last OR makes it 0x81. The packing relies on each enum
            // converting to 0 or 1; a larger value would spill into neighbouring bits.
            array[1] = Convert.ToByte(GetValue().Output16.OutputMask);
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output15.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output14.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output13.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output12.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output11.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output10.OutputMask));
            array[1] = (byte)(array[1] << 1 | Convert.ToByte(GetValue().Output9.OutputMask));

            // Low mask byte: Output8 lands in bit 7 and Output1 in bit 0.
            array[2] = Convert.ToByte(GetValue().Output8.OutputMask);
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output7.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output6.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output5.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output4.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output3.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output2.OutputMask));
            array[2] = (byte)(array[2] << 1 | Convert.ToByte(GetValue().Output1.OutputMask));

            // Value bits use the same positions as the mask bits, so bit n of byte 3 pairs with
            // bit n of byte 1, and byte 4 pairs with byte 2.
            array[3] = Convert.ToByte(GetValue().Output16.OutputValue);
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output15.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output14.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output13.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output12.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output11.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output10.OutputValue));
            array[3] = (byte)(array[3] << 1 | Convert.ToByte(GetValue().Output9.OutputValue));

            array[4] = Convert.ToByte(GetValue().Output8.OutputValue);
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output7.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output6.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output5.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output4.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output3.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output2.OutputValue));
            array[4] = (byte)(array[4] << 1 | Convert.ToByte(GetValue().Output1.OutputValue));

            return array;
        }

        /// <summary>
        /// Builds a new object of class DPTCombinedInfoOnOffType that contains the correct value of the dpt  
        /// </summary>
        /// <param name="payload"> The payload from a knx bus to convert </param>
        /// <returns> true if the value was setted, false otherwise </returns>
        public override bool HandleTelegram(byte[] payload)
        {
            // Length is checked before any byte is read. On a mismatch it logs the actual and
            // expected lengths and returns false without calling SetValue, so the stored value
            // stays as it was.
            if (payload.Length != GetDataLength())
            {
                log.Warn(LabelsDPTTypeV2.WrongTelegramLength, payload.Length, GetDataLength());
                return false;
            }

            // Any nonzero first byte is refused, matching the zero byte that GetData always
            // writes.
            if (payload[0] > 0)
            {
                log.Warn(LabelsDPTTypeV2.WrongAdressType, payload[0], 0);
                return false;
            }

            // Decoding fills a new object and stores it once at the end, so an early return never
            // leaves a half-updated value.
            DPTCombinedInfoOnOffType dPTCombinedInfoOnOffType = new DPTCombinedInfoOnOffType();

            // Shifting right by 7 - k and masking with 1 isolates bit k, so each cast only ever
            // sees 0 or 1. For example, payload[1] = 0x81 gives mask 1 for Output16 and Output9
            // and 0 for Output15 through Output10.
            dPTCombinedInfoOnOffType.Output16.OutputMask = (OutputMask)((payload[1] >> 7) & 1);
            dPTCombinedInfoOnOffType.Output15.OutputMask = (OutputMask)((payload[1] >> 6) & 1);
            dPTCombinedInfoOnOffType.Output14.OutputMask = (OutputMask)((payload[1] >> 5) & 1);
            dPTCombinedInfoOnOffType.Output13.OutputMask = (OutputMask)((payload[1] >> 4) & 1);
            dPTCombinedInfoOnOffType.Output12.OutputMask = (OutputMask)((payload[1] >> 3) & 1);
            dPTCombinedInfoOnOffType.Output11.OutputMask = (OutputMask)((payload[1] >> 2) & 1);
            dPTCombinedInfoOnOffType.Output10.OutputMask = (OutputMask)((payload[1] >> 1) & 1);
            dPTCombinedInfoOnOffType.Output9.OutputMask = (OutputMask)(payload[1] & 1);

            // Second mask byte, same scheme: bit 7 goes to Output8 and bit 0 to Output1.
            dPTCombinedInfoOnOffType.Output8.OutputMask = (OutputMask)((payload[2] >> 7) & 1);
            dPTCombinedInfoOnOffType.Output7.OutputMask = (OutputMask)((payload[2] >> 6) & 1);
            dPTCombinedInfoOnOffType.Output6.OutputMask = (OutputMask)((payload[2] >> 5) & 1);
            dPTCombinedInfoOnOffType.Output5.OutputMask = (OutputMask)((payload[2] >> 4) & 1);
            dPTCombinedInfoOnOffType.Output4.OutputMask = (OutputMask)((payload[2] >> 3) & 1);
            dPTCombinedInfoOnOffType.Output3.OutputMask = (OutputMask)((payload[2] >> 2) & 1);
            dPTCombinedInfoOnOffType.Output2.OutputMask = (OutputMask)((payload[2] >> 1) & 1);
            dPTCombinedInfoOnOffType.Output1.OutputMask = (OutputMask)(payload[2] & 1);

            // Value bytes are decoded with exactly the positions used for the masks, mirroring how
            // GetData builds bytes 3 and 4.
            dPTCombinedInfoOnOffType.Output16.OutputValue = (OutputValue)((payload[3] >> 7) & 1);
            dPTCombinedInfoOnOffType.Output15.OutputValue = (OutputValue)((payload[3] >> 6) & 1);
            dPTCombinedInfoOnOffType.Output14.OutputValue = (OutputValue)((payload[3] >> 5) & 1);
            dPTCombinedInfoOnOffType.Output13.OutputValue = (OutputValue)((payload[3] >> 4) & 1);
            dPTCombinedInfoOnOffType.Output12.OutputValue = (OutputValue)((payload[3] >> 3) & 1);
            dPTCombinedInfoOnOffType.Output11.OutputValue = (OutputValue)((payload[3] >> 2) & 1);
            dPTCombinedInfoOnOffType.Output10.OutputValue = (OutputValue)((payload[3] >> 1) & 1);
            dPTCombinedInfoOnOffType.Output9.OutputValue = (OutputValue)(payload[3] & 1);

            dPTCombinedInfoOnOffType.Output8.OutputValue = (OutputValue)((payload[4] >> 7) & 1);
            dPTCombinedInfoOnOffType.Output7.OutputValue = (OutputValue)((payload[4] >> 6) & 1);
            dPTCombinedInfoOnOffType.Output6.OutputValue = (OutputValue)((payload[4] >> 5) & 1);
            dPTCombinedInfoOnOffType.Output5.OutputValue = (OutputValue)((payload[4] >> 4) & 1);
            dPTCombinedInfoOnOffType.Output4.OutputValue = (OutputValue)((payload[4] >> 3) & 1);
            dPTCombinedInfoOnOffType.Output3.OutputValue = (OutputValue)((payload[4] >> 2) & 1);
            dPTCombinedInfoOnOffType.Output2.OutputValue = (OutputValue)((payload[4] >> 1) & 1);
            dPTCombinedInfoOnOffType.Output1.OutputValue = (OutputValue)(payload[4] & 1);

            // The success flag is whatever SetValue returns for the decoded object.
            return SetValue(dPTCombinedInfoOnOffType);
        }
    }
}
