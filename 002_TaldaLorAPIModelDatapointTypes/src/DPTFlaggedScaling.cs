/*
 * Carries a set value and a channel activation flag, converted to and from a 3-byte payload.
 * HandleTelegram checks the length and then maps byte 1 from the 0..255 range onto 0..100 with
 * rounding. It reads bit position 0 of byte 2 as the channel activation. GetData reverses the
 * scaling and writes the activation into bit position 0 of byte 2. Byte 0 is left zero on output
 * and is not read on input.
 */
using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTFlaggedScalingType
    {
        //Byte1
        public byte SetValue { get; set; }

        //Byte6
        public ChannelActivation ChannelActivation { get; set; }

        public DPTFlaggedScalingType()
        {
            SetValue = 0;
            ChannelActivation = default(ChannelActivation);
        }

        public override string ToString()
        {
            return string.Format("SetValue: {0}, ChannelActivation: {1}", SetValue, ChannelActivation);
        }
    }

    /// <summary>
    /// DPT 223.100 Flagged scaling
    /// </summary>
    public class DPTFlaggedScaling : StructuredDPT<DPTFlaggedScalingType>
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTFlaggedScaling>();
        const int DataLength = 16; //2 Bytes => 16Bit
        const int LIMIT_HEATING_OUTPUTMAX = 255; //One Byte
        const int LIMIT_DEMAND_POWER_MAX = 100; //One Byte

        public DPTFlaggedScaling()
        {
            ID = "223.100";
            Name = "DPT_FlaggedScaling";
            DataLengthInBits = DataLength;
            Value = new DPTFlaggedScalingType();
        }
        
        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTFlaggedScalingType();
            // Decimal arithmetic avoids integer truncation before rounding: 128 * 100 / 255 =
            // 50.196, which gives 50, and 255 gives 100.
            value.SetValue = (byte)Math.Round(payload[1] * (decimal)LIMIT_DEMAND_POWER_MAX / byte.MaxValue);
            value.ChannelActivation = (ChannelActivation)payload[2].BitIntValue(0);
            return SetValue(value);
        }

        /// <returns>Return a byte[] in which we have all parameters</returns>
        public override byte[] GetData()
        {
            byte[] ret = new byte[3];

            //SetValue scaled to one byte
            ret[1] = (byte)Math.Round((decimal)(GetValue().SetValue * byte.MaxValue) / LIMIT_DEMAND_POWER_MAX);

            //ChannelActivation
            ret[2] = ret[2].IntToBit(0, (int)GetValue().ChannelActivation);

            return ret;
        }
    }
}
