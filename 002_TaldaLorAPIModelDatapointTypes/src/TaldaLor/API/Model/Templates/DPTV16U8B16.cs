/*
 * Converts a signed 16-bit scaled power plus three single-byte fields to six bytes and back.
 * DPTV16U8B16Type does the byte conversion. DPTV16U8B16 holds the factor and two limit ranges,
 * creates instances of T and validates them.
 */
using System;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public class DPTV16U8B16Type
    {
        internal Single power
        {
            get;
            set;
        }

        internal Byte b4
        {
            get;
            set;
        }

        internal Byte b8
        {
            get;
            set;
        }

        internal Byte b14
        {
            get;
            set;
        }

        public DPTV16U8B16Type()
        {
        }

        /// <summary>
        /// value is the scale factor. Byte 0 stays zero, the encoded Int16 of power*value goes in
        /// from byte 1, b4 goes at byte 3, b14 at byte 4 and b8 at byte 5. Convert.ToInt16 rounds
        /// and throws OverflowException outside -32768..32767. For example, power 3.5 with factor
        /// 10 encodes 35.
        /// </summary>
        internal byte[] GetData(Single value)
        {
            var hexValue = new byte[6];
            Convert.ToInt16(power * value).Encode().CopyTo(hexValue, 1);
            hexValue[5] = b8;
            hexValue[4] = b14;
            hexValue[3] = b4;
            return hexValue;
        }

        /// <summary>
        /// Reads the same positions that GetData writes: b14 comes from byte 4, b8 from byte 5, and
        /// power is the Int16 at byte 1 divided by factor.
        /// </summary>
        internal void SetData(byte[] data, Single factor)
        {
            b4 = data[3];
            b8 = data[5];
            b14 = data[4];
            power = data.DecodeInt16(1) / factor;
        }
    }

    public abstract class DPTV16U8B16<T> : API.Model.Templates.StructuredDPT<T> where T : DPTV16U8B16Type
    {
        static readonly LogManagerFactory log = LogManager.GetLogger<DPTV16U8B16<T>>();

        const int size = 40;
        Single factor;
        ValueLimit limits;
        /// <summary>
        /// limits bounds power and limits2 bounds b4, while b8 and b14 are never range-checked.
        /// </summary>
        ValueLimit limits2;

        public DPTV16U8B16(String id, String name, Single factor, ValueLimit vLimits, ValueLimit uLimits)
        {
            ID = id;
            Name = name;
            this.factor = factor;
            limits = vLimits;
            limits2 = uLimits;
            DataLengthInBits = (ushort)size;
            Value = Activator.CreateInstance<T>();
        }

        public override byte[] GetData()
        {
            byte[] value = null;
            value = GetValue().GetData(factor);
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
                    // A new T is filled from the payload, so the current Value stays untouched
                    // until SetValue is called with it.
                    var value = Activator.CreateInstance<T>();
                    value.SetData(payload, factor);
                    changed = SetValue(value);
                }
            }
            return changed;
        }

        internal override bool ValidateValue(T value)
        {
            // Both ranges must hold. For example, with vLimits of 0..100, power 120 fails even
            // when b4 lies inside uLimits.
            if (value.power > limits.MaxValue || value.power < limits.MinValue || value.b4 > limits2.MaxValue || value.b4 < limits2.MinValue)
                return false;

            return true;
        }
    }
}
