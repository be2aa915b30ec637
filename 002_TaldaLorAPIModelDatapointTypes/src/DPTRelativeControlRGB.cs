/*
 * Converts between a payload byte array and a red, green and blue set of step codes and
 * directions. HandleTelegram checks the length, unpacks bytes 1 to 3 into a new value and passes
 * it to SetValue. GetData packs the stored value back into the same bytes.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 254.600
    /// </summary>
    public class DPTRelativeControlRGB : StructuredDPT<DPTRelativeControlRGBType>
    {
        private const int RGB = 24;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRelativeControlRGB>();

        public DPTRelativeControlRGB()
        {
            ID = "254.600";
            Name = "RelativeControlRGB";
            DataLengthInBits = RGB;
            Value = new DPTRelativeControlRGBType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // On a length mismatch the stored value is left unchanged and false is returned.
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTRelativeControlRGBType();
            // The low three bits are the step code and position 3 is the direction, so byte 0x0B
            // gives step code 0x0B & 0x07 = 3 and direction 1.
            value.StepCodeRed = (byte)(payload[1] & 0x07);
            value.StepCodeDirectionRed = (StepCodeDirection)payload[1].BitIntValue(3);
            value.StepCodeGreen = (byte)(payload[2] & 0x07);
            value.StepCodeDirectionGreen = (StepCodeDirection)payload[2].BitIntValue(3);
            value.StepCodeBlue = (byte)(payload[3] & 0x07);
            value.StepCodeDirectionBlue = (StepCodeDirection)payload[3].BitIntValue(3);
            return SetValue(value);
        }

        public override byte[] GetData()
        {
            // Byte 0 stays zero. Each colour byte first gets its step code, then IntToBit adds the
            // direction at position 3.
            var retVal = new byte[4];
            retVal[1] = GetValue().StepCodeRed;
            retVal[1] = retVal[1].IntToBit(3, (int)GetValue().StepCodeDirectionRed);

            retVal[2] = GetValue().StepCodeGreen;
            retVal[2] = retVal[2].IntToBit(3, (int)GetValue().StepCodeDirectionGreen);

            retVal[3] = GetValue().StepCodeBlue;
            retVal[3] = retVal[3].IntToBit(3, (int)GetValue().StepCodeDirectionBlue);

            return retVal;
        }
    }
}
