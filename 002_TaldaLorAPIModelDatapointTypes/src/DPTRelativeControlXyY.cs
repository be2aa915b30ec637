/*
 * Converts between a payload byte array and a relative-control value with saturation, colour and
 * brightness parts. HandleTelegram checks the length, reads a step code and direction from each of
 * bytes 1 to 3 and three validity flags from byte 4, then stores the value through SetValue.
 * GetData packs the stored value into five bytes, with byte 0 left zero.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 250.600
    /// </summary>
    public class DPTRelativeControlXyY : StructuredDPT<DPTRelativeControlXyYType>
    {
        private const int XYY = 32;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRelativeControlXyY>();

        public DPTRelativeControlXyY()
        {
            ID = "250.600";
            Name = "RelativeControlxyY";
            DataLengthInBits = XYY;
            Value = new DPTRelativeControlXyYType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // A wrong length only logs a warning and returns false; the previous value stays.
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTRelativeControlXyYType();
            // Same split as in the colour datapoints: byte 0x09 gives step code 1 and, with
            // position 3 set, direction 1.
            value.StepCodeSaturation = (byte)(payload[1] & 0x07);
            value.StepCodeDirectionSaturation = (StepCodeDirection)payload[1].BitIntValue(3);
            value.StepCodeColour = (byte)(payload[2] & 0x07);
            value.StepCodeDirectionColour = (StepCodeDirection)payload[2].BitIntValue(3);
            value.StepCodeBrightness = (byte)(payload[3] & 0x07);
            value.StepCodeDirectionBrightness = (StepCodeDirection)payload[3].BitIntValue(3);
            // Byte 4 uses positions 2, 1 and 0 for saturation, colour and brightness, so 0x05
            // makes saturation and brightness 1 and colour 0.
            value.ValueValidSaturation = (ValueValid)payload[4].BitIntValue(2);
            value.ValueValidColour = (ValueValid)payload[4].BitIntValue(1);
            value.ValueValidBrightness = (ValueValid)payload[4].BitIntValue(0);
            return SetValue(value);
        }

        public override byte[] GetData()
        {
            var retVal = new byte[5];
            retVal[1] = GetValue().StepCodeSaturation;
            retVal[1] = retVal[1].IntToBit(3, (int)GetValue().StepCodeDirectionSaturation);

            retVal[2] = GetValue().StepCodeColour;
            retVal[2] = retVal[2].IntToBit(3, (int)GetValue().StepCodeDirectionColour);

            retVal[3] = GetValue().StepCodeBrightness;
            retVal[3] = retVal[3].IntToBit(3, (int)GetValue().StepCodeDirectionBrightness);

            // Byte 4 starts from zero, and only positions 2 to 0 are written.
            retVal[4] = retVal[4].IntToBit(2, (int)GetValue().ValueValidSaturation);
            retVal[4] = retVal[4].IntToBit(1, (int)GetValue().ValueValidColour);
            retVal[4] = retVal[4].IntToBit(0, (int)GetValue().ValueValidBrightness);

            return retVal;
        }
    }
}
