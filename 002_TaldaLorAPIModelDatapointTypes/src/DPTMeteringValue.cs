namespace TaldaLor.API.Model.DatapointTypes {
    using TaldaLor.API.Model.Templates;
    using TaldaLor.Common.Utils.CommonLogging;
    using System;

    /// <summary>
    /// Metering counter datapoint; the value object is built with the same read flag the datapoint
    /// stores.
    /// </summary>
    public class DPTMeteringValue : StructuredDPT<DPTMeteringValueType>
    {
        private const int DataLength = 48;

        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTMeteringValue>();

        private bool isReadDatapoint;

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

        public override byte[] GetData()
        {
            var data = new byte[8];
            // BitConverter follows host byte order, so the counter bytes are reversed on
            // little-endian hosts to send them most significant first.
            var isLittleEndian = BitConverter.IsLittleEndian;
            var tmp = BitConverter.GetBytes(GetValue().CountVal);
            if (isLittleEndian)
            {
                Array.Reverse(tmp);
            }

            Array.Copy(tmp, 0, data, 1, 6);
            // The value information field always goes in the last byte of the eight.
            data[7] = GetValue().ValInfField;
            data[4] = GetValue().StatusCommand.ToByte();

            return data;
        }
    }
}
