/*
 * Represents a metering counter datapoint carried as an eight-byte telegram. HandleTelegram
 * decodes a received payload into a new DPTMeteringValueType, and GetData encodes the current
 * value back into the same layout. The isReadDatapoint flag chosen at construction is passed to
 * every value and status command built here, so initial and decoded values share one mode.
 */
namespace TaldaLor.API.Model.DatapointTypes {
    using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
    using TaldaLor.Common.Utils.CommonLogging;
    using System;

    public class DPTMeteringValue : StructuredDPT<DPTMeteringValueType>
    {
        private const int DataLength = 48;

        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTMeteringValue>();

        /// <summary>
        /// Kept so that values decoded later use the same mode as the one built in the constructor.
        /// </summary>
        private bool isReadDatapoint;

        /// <summary>
        /// Parameterless path that behaves like the public default, read mode.
        /// </summary>
        private DPTMeteringValue(): this(true)
        {
        }

        public DPTMeteringValue(bool isReadDatapoint = true)
        {
            ID = "DPST-1-22";
            Name = "PEAK_8byte_Counter";
            DataLengthInBits = DataLength;
            Value = new DPTMeteringValueType(isReadDatapoint);
            this.isReadDatapoint = isReadDatapoint;
        }

        /// <summary>
        /// Any length other than 8 logs a warning and returns false without replacing the value;
        /// otherwise a fresh value is built and the result of SetValue is returned.
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            // Inverse of GetData's eight bytes: counter in 1-4, status in 5, value information in 7.
            if (payload.Length != 8)
            {
                logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, 8);
                return false;
            }

            var value = new DPTMeteringValueType(isReadDatapoint) { CountVal = payload.DecodeInt32(1), ValInfField = payload[7] };
            value.StatusCommand = StatusCommand.FromByte(isReadDatapoint, payload[5]);
            return SetValue(value);
        }

        public override byte[] GetData()
        {
            var data = new byte[8];
            var isLittleEndian = BitConverter.IsLittleEndian;
            // GetBytes yields host byte order, and reversing on little-endian hosts puts the most
            // significant byte first before four bytes are copied to data[1..4]. Bytes 0 and 6
            // stay zero.
            var tmp = BitConverter.GetBytes(GetValue().CountVal);
            if (isLittleEndian)
            {
                Array.Reverse(tmp);
            }

            Array.Copy(tmp, 0, data, 1, 4);
            data[7] = GetValue().ValInfField;
            data[5] = GetValue().StatusCommand.ToByte();

            return data;
        }
    }
}
