/*
 * Does the same conversion as the RGB datapoint with a fourth white channel and a validity flag
 * per colour. HandleTelegram requires the base-class data length, reads a step code and direction
 * from each of bytes 1 to 4 and the four flags from byte 5, then stores the result through
 * SetValue. GetData writes a six-byte array from the stored value, with byte 0 left zero.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 252.600
    /// </summary>
    public class DPTRelativeControlRGBW : StructuredDPT<DPTRelativeControlRGBWType>
    {
        /// <summary>
        /// Width in bits passed to DataLengthInBits.
        /// </summary>
        private const int RGB = 40;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRelativeControlRGBW>();

        public DPTRelativeControlRGBW()
        {
            ID = "252.600";
            Name = "RGBW_data";
            DataLengthInBits = RGB;
            Value = new DPTRelativeControlRGBWType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTRelativeControlRGBWType();
            value.StepCodeRed = (byte)(payload[1] & 0x07);
            value.StepCodeDirectionRed = (StepCodeDirection)payload[1].BitIntValue(3);
            value.StepCodeGreen = (byte)(payload[2] & 0x07);
            value.StepCodeDirectionGreen = (StepCodeDirection)payload[2].BitIntValue(3);
            value.StepCodeBlue = (byte)(payload[3] & 0x07);
            value.StepCodeDirectionBlue = (StepCodeDirection)payload[3].BitIntValue(3);
            value.StepCodeWhite = (byte)(payload[4] & 0x07);
            value.StepCodeDirectionWhite = (StepCodeDirection)payload[4].BitIntValue(3);
            // Byte 5 holds one flag per colour, at positions 3 down to 0 for red, green, blue and
            // white. For example, 0x0A sets positions 3 and 1, so red and blue read 1 while green
            // and white read 0.
            value.ValueValidRed = (ValueValid)payload[5].BitIntValue(3);
            value.ValueValidGreen = (ValueValid)payload[5].BitIntValue(2);
            value.ValueValidBlue = (ValueValid)payload[5].BitIntValue(1);
            value.ValueValidWhite = (ValueValid)payload[5].BitIntValue(0);
            return SetValue(value);
        }

        public override byte[] GetData()
        {
            // Bytes are filled from 5 down to 1. Each byte is written on its own, so this order
            // does not change the result.
            var retVal = new byte[6];
            retVal[5] = retVal[5].IntToBit(3, (int)GetValue().ValueValidRed);
            retVal[5] = retVal[5].IntToBit(2, (int)GetValue().ValueValidGreen);
            retVal[5] = retVal[5].IntToBit(1, (int)GetValue().ValueValidBlue);
            retVal[5] = retVal[5].IntToBit(0, (int)GetValue().ValueValidWhite);

            // IntToBit works on the step code already in the byte, so the direction lands at
            // position 3 above the three-bit code.
            retVal[4] = GetValue().StepCodeWhite;
            retVal[4] = retVal[4].IntToBit(3, (int)GetValue().StepCodeDirectionWhite);

            retVal[3] = GetValue().StepCodeBlue;
            retVal[3] = retVal[3].IntToBit(3, (int)GetValue().StepCodeDirectionBlue);

            retVal[2] = GetValue().StepCodeGreen;
            retVal[2] = retVal[2].IntToBit(3, (int)GetValue().StepCodeDirectionGreen);

            retVal[1] = GetValue().StepCodeRed;
            retVal[1] = retVal[1].IntToBit(3, (int)GetValue().StepCodeDirectionRed);

            return retVal;
        }
    }
}
