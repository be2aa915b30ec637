using TaldaLor.API.Model.Templates;
using System;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 219.001
    /// </summary>
    public class DPTAlarmInfo : StructuredDPT<DPTAlarmInfoType>
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTAlarmInfo>();

        private const int AlarmInfoTypeDATALENGTH = 48; //LOGNUMBER = 8Bit + Alarmflags = 40Bit



        public DPTAlarmInfo()
        {
            ID = "219.001";
            Name = "DPT_AlarmInfo";
            DataLengthInBits = AlarmInfoTypeDATALENGTH;
            Value = new DPTAlarmInfoType();
        }


        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                _logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTAlarmInfoType();
            value.LogNumber = payload[1];
            value.AlarmPriority = (AlarmPriority)payload[2];
            value.ApplicationArea = (DPTApplicationAreaValues)payload[3];
            value.ErrorClass = payload[4];
            value.AckSup = payload[5].BitBoolValue(0);
            value.TimeStampSup = payload[5].BitBoolValue(1);
            value.AlarmTextSup = payload[5].BitBoolValue(2);
            value.ErrorCodeSup = payload[5].BitBoolValue(3);
            value.InAlarm = payload[6].BitBoolValue(0);
            value.AlarmUnAck = payload[6].BitBoolValue(1);
            value.Locked = payload[6].BitBoolValue(2);
            return SetValue(value);
        }

        /// <summary>
        /// Returns raw bytes of the Value of an DPT
        /// </summary>
        /// <returns></returns>
        public override byte[] GetData()
        {
            // The array is seven bytes: byte 0 is always zero, then log number, priority,
            // application area and error class, with the support flags in byte 5 and the state
            // flags in byte 6.
            Byte[] result = new Byte[7];

            result[1] = (byte)GetValue().LogNumber;

            // Priority and application area are cast to a byte, so any enum value above 255 is cut
            // to its low eight bits.
            result[2] = (byte)((byte)GetValue().AlarmPriority);
            result[0] = 0;
            // Each BoolToBit call takes in the byte built so far and changes only its own bit, so
            // the calls for bytes 5 and 6 can come in any order as long as each result is written
            // back.
            result[6] = Extensions.BoolToBit(result[6], 1, GetValue().AlarmUnAck); //changes to each bit, never knows initial state, always overwrite that bit
            result[3] = (byte)GetValue().ApplicationArea;
            result[6] = Extensions.BoolToBit(result[6], 0, GetValue().InAlarm); //changes to each bit, never knows initial state, always overwrite that bit
            result[6] = Extensions.BoolToBit(result[6], 2, GetValue().Locked); //changes to each bit, never knows initial state, always overwrite that bit
            // Byte 5 holds AckSup in bit 0, TimeStampSup in bit 1, AlarmTextSup in bit 2 and
            // ErrorCodeSup in bit 3; for example, AckSup and ErrorCodeSup set give 0x09.
            result[5] = Extensions.BoolToBit(result[5], 2, GetValue().AlarmTextSup); //changes to each bit, never knows initial state, always overwrite that bit
            result[5] = Extensions.BoolToBit(result[5], 1, GetValue().TimeStampSup); //changes to each bit, never knows initial state, always overwrite that bit

            result[4] = GetValue().ErrorClass;
            result[5] = Extensions.BoolToBit(result[5], 0, GetValue().AckSup); //changes to each bit, never knows initial state, always overwrite that bit
            result[5] = Extensions.BoolToBit(result[5], 3, GetValue().ErrorCodeSup); //changes to each bit, never knows initial state, always overwrite that bit

            return result;
        }
    }
}
