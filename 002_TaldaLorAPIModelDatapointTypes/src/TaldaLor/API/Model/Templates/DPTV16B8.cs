/*
 * Converts a structured datapoint, made of a signed 16-bit scaled power and one extra byte, to
 * four bytes and back. DPTV16B8Type holds the values and does the byte conversion. DPTV16B8
 * supplies the factor, creates instances of T and checks power against limits.
 */
using System;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public class DPTV16B8Type
    {
        internal Single power
        {
            set;
            get;
        }

        internal Byte b8
        {
            get;
            set;
        }

        public DPTV16B8Type()
        {
        }

        /// <summary>
        /// Despite its name, value is the scale factor. Byte 0 stays zero, the encoded Int16 of
        /// power*value is copied in from byte 1, and b8 fills byte 3. For example, power 12.5 with
        /// factor 2 encodes 25.
        /// </summary>
        internal byte[] GetData(Single value)
        {
            var hexValue = new byte[4];
            Convert.ToInt16(power * value).Encode().CopyTo(hexValue, 1);
            hexValue[3] = b8;
            return hexValue;
        }

        internal void SetData(byte[] data, float scale)
        {
            // This is the inverse of GetData: the Int16 decoded from byte 1 is divided by scale,
            // so 25 with a scale of 2 gives 12.5.
            power = data.DecodeInt16(1) / scale;
            b8 = data[3];
        }
    }

    public abstract class DPTV16B8<T> : API.Model.Templates.StructuredDPT<T> where T : DPTV16B8Type
    {
        static readonly LogManagerFactory log = LogManager.GetLogger<DPTV16B8<T>>();

        const int size = 24;
        Single factor;
        ValueLimit limits;

        public DPTV16B8(String id, String name, Single factor, ValueLimit limits)
        {
            ID = id;
            Name = name;
            this.factor = factor;
            this.limits = limits;
            DataLengthInBits = (ushort)size;
            // Activator.CreateInstance<T> needs a public parameterless constructor on T and throws
            // at runtime without one.
            Value = Activator.CreateInstance<T>();
        }

        public override byte[] GetData()
        {
            byte[] value = null;
            value = ((T)(Value)).GetData(factor);
            return value;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var changed = false;
            if (payload.Length != GetDataLength())
                log.Warn(Resource.GetResource("InvalidByteCount"), payload.Length, GetDataLength());
            else
            {
                if (payload[0] > 0)
                    log.Warn(Resource.GetResource("InvalidSubsequentByte"), payload[0], 0);
                else
                {
                    // The payload is decoded into a new instance, so the current Value is not
                    // altered before SetValue receives it.
                    var value = Activator.CreateInstance<T>();
                    value.SetData(payload, factor);
                    changed = SetValue(value);
                }
            }
            return changed;

        }

        internal override bool ValidateValue(T value)
        {
            // Only power is range-checked, so b8 accepts any byte.
            return !(value.power < limits.MinValue || value.power > limits.MaxValue);
        }
    }
}
