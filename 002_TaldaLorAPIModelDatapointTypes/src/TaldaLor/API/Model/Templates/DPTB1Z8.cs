using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
    using System;
    using System.Reflection;

    public class DPTB1Z8Type<T>
    {
        private bool _isReadDatapoint;
        public T Value { get; set; }

        public StatusCommand StatusCommand { get; set; }

        public DPTB1Z8Type(bool isReadDatapoint)
        {
            bool isValid = false;
            if (typeof(T).GetTypeInfo().IsEnum)
                isValid = true;

            if (!isValid)
            {
                throw new Exception("Value param type is not valid.");
            }

            StatusCommand = new StatusCommand(isReadDatapoint);
            _isReadDatapoint = isReadDatapoint;
        }

        internal byte[] ToPayload()
        {
            var payload = new byte[2];

            // Byte 1 holds the enum value, so members above 255 make Convert.ToByte throw
            // OverflowException.
            payload[1] = Convert.ToByte(Value);
            // Byte 0 holds the status/command flag; for example flag byte 0 with enum value 3
            // gives payload { 0x00, 0x03 }.
            payload[0] = StatusCommand.ToByte();

            return payload;
        }

        internal void FromPayload(byte[] payload)
        {
            // The caller must supply at least two bytes; shorter arrays throw
            // IndexOutOfRangeException.
            Value = (T)Enum.ToObject(typeof(T), payload[1]);
            StatusCommand = StatusCommand.FromByte(_isReadDatapoint, payload[0]);
        }

        public override string ToString() => string.Format("{0} {1}", Value, StatusCommand);
    }

    public abstract class DPTB1Z8<T> : StructuredDPT<DPTB1Z8Type<T>>
    {
        static readonly LogManagerFactory logger = LogManager.GetLogger<DPTB1Z8<T>>();
        /// <summary>
        /// Two octets, one flag byte plus one enum byte, so valid payloads are exactly 2 bytes.
        /// </summary>
        const int _DataLengthInBits = 16;
        bool _isReadDatapoint;

        public DPTB1Z8(string id, string name, bool isReadDatapoint = true)
        {
            // T cannot be constrained to Enum in C#, so the check runs at construction and throws
            // for non-enum types.
            if (!typeof(T).GetTypeInfo().IsEnum)
                throw new Exception("Value param type is not a enumeration.");

            ID = id;
            Name = name;
            DataLengthInBits = _DataLengthInBits;
            Value = new DPTB1Z8Type<T>(isReadDatapoint);
            _isReadDatapoint = isReadDatapoint;
        }

        public override byte[] GetData()
        {
            byte[] payload = (Value as DPTB1Z8Type<T>).ToPayload();

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool ret = false;

            if (payload.Length != GetDataLength())
            {
                logger.Warn("HandleTelegram() payload length != {0}", payload.Length, GetDataLength());
                return false;
            }
            
            // Telegrams whose first octet is nonzero are rejected before decoding, so any nonzero
            // status/command octet never reaches FromPayload.
            if(payload[0] > 0)
            {
                logger.Warn("HandleTelegram() padding octet = {0}, butmust be = 0.", payload[0], 0);
                return false;
            }

            // The octet is checked against the enum's defined values cast to int; Enum.IsDefined
            // throws if the enum's underlying type is not int.
            if(!Enum.IsDefined(typeof(T), (int)payload[1]))
            {
                logger.Warn("HandleTelegram() enum = {0} value doesn't exist.", payload[1]);
                return false;
            }

            // Decoding goes into a fresh instance so a rejected SetValue leaves the current Value
            // untouched.
            var tmpValue = new DPTB1Z8Type<T>(_isReadDatapoint);

            tmpValue.FromPayload(payload);

            ret = SetValue(tmpValue);

            return ret;
        }
    }
}
