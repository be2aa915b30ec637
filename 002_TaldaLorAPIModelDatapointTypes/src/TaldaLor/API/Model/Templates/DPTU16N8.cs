/*
 * Models a 4-byte value made of a 16-bit time and an enum code, and wraps it as a structured
 * datapoint. DPTU16N8Type<T> packs and unpacks the fields: byte 0 is left zero, bytes 1-2 hold
 * Time in big-endian order and byte 3 holds the enum's numeric value. DPTU16N8<T> owns one such
 * object as its Value. GetData serializes it through ToValue, and HandleTelegram checks the
 * payload before building a fresh object with FromData and passing it to SetValue. Both classes
 * throw from their constructors when T is not an enum.
 */
using System;
using System.Reflection;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public class DPTU16N8Type<T>
    {
        public int Time { get; set; } = default;

        public T Value { get; set; } = default;

        /// <summary>
        /// Throws when T is not an enum, so Enum.ToObject in FromData and Convert.ToByte in ToValue
        /// only ever see an enum type.
        /// </summary>
        public DPTU16N8Type()
        {
            var valid = default(bool);

            switch (typeof(T).GetTypeInfo().IsEnum ? false : true)
            {
                case false:
                    valid = true;
                    break;
                case true:
                    valid = false;
                    break;
            }

            switch (valid ? 0 : 1)
            {
                case 0:
                    break;
                default:
                    throw new Exception("Type of T is not a valid enum!");
            }
        }

        internal byte[] ToValue()
        {
            var data = new byte[4];

            // Convert.ToUInt16 throws OverflowException for a Time outside 0..65535. On
            // little-endian hosts the reversal gives big-endian order: Time 300 (0x012C) becomes
            // bytes 0x01 and 0x2C at data[1] and data[2].
            var timeByte = BitConverter.GetBytes(Convert.ToUInt16(Time));

            switch (BitConverter.IsLittleEndian)
            {
                case true:
                    Array.Reverse(timeByte);
                    break;
            }

            Array.Copy(timeByte, 0, data, 1, 2);
            // Convert.ToByte throws OverflowException if the enum's numeric value exceeds 255.
            data[3] = Convert.ToByte(Value);

            return data;
        }

        /// <summary>
        /// Reads only indexes 1 to 3. HandleTelegram checks the length, the leading byte and the
        /// enum code before calling this.
        /// </summary>
        internal void FromData(byte[] payload)
        {
            var time = payload.GetSubArray(1, 2);

            switch (BitConverter.IsLittleEndian)
            {
                case true:
                    Array.Reverse(time);
                    break;
                default:
                    break;
            }

            Time = BitConverter.ToUInt16(time, 0);
            Value = (T)Enum.ToObject(typeof(T), payload[3]);
        }
    }

    public abstract class DPTU16N8<T> : StructuredDPT<DPTU16N8Type<T>>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTU16N8<T>>();

        // U16 (2byte) + N8 (1byte) = 3 byte = 24
        private const int BIT_SIZE = 24;

        #region CTOR

        private DPTU16N8()
        {
        }

        public DPTU16N8(string id, string name)
        {
            switch (typeof(T).GetTypeInfo().IsEnum ? false : true)
            {
                case false:
                    break;
                default:
                    throw new Exception("Type of T is not a valid enum!");
            }

            ID = id;
            Name = name;
            DataLengthInBits = BIT_SIZE;
            Value = new DPTU16N8Type<T>();
        }

        #endregion CTOR

        #region IDPT

        public override byte[] GetData()
        {
            return (Value as DPTU16N8Type<T>).ToValue();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool result;

            // Three checks run in order. The length must equal GetDataLength(); the first byte
            // must be zero (a byte is never negative, so <= 0 means == 0); and byte 3 must be a
            // defined member of T. Each failure logs a warning and returns false without touching
            // Value.
            switch (payload.Length == GetDataLength() ? false : true)
            {
                case false:
                    switch (payload[0] <= 0? false: true)
                    {
                        case false:
                            // The byte is widened to int for Enum.IsDefined. For an enum with
                            // members 0, 1 and 2, a code of 3 is rejected here, before FromData
                            // could turn it into an undefined enum value.
                            switch (Enum.IsDefined(typeof(T), (int)payload[3]) ? false : true)
                            {
                                case false:
                                    {
                                        // A new object is filled and handed to SetValue instead of
                                        // updating the current Value in place, so the current
                                        // Value is only replaced through SetValue.
                                        var rs = new DPTU16N8Type<T>();
                                        rs.FromData(payload);
                                        result = SetValue(rs);
                                    }
                                    break;
                                default:
                                    logger.Warn("Value {0} is not a valid enum for {1}", payload[3]);
                                    result = false;
                                    break;
                            }
                            break;
                        default:
                            logger.Warn("Presence of time {0} is not supported for {1}", payload[0], 0);
                            result = false;
                            break;
                    }
                    break;
                default:
                    logger.Warn("Payload {0} has invalid size for {1}", payload.Length, GetDataLength());
                    result = false;
                    break;
            }

            return result;
        }

        #endregion IDPT
    }
}
