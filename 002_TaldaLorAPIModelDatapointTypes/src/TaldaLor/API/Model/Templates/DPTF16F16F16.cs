/*
 * Holds three doubles and packs them as 16-bit floats into a 7-byte telegram at offsets 1, 3 and
 * 5, with byte 0 left at zero. DPTF16F16F16<T> wraps such a value: GetData returns its packed
 * bytes, and HandleTelegram checks the length and the zero first byte, then unpacks into a new T
 * and hands it to SetValue. ValidateValue checks all three numbers against one shared ValueLimit.
 */
using System;
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System.Diagnostics;

namespace TaldaLor.API.Model.Templates
{
    public class DPTF16F16F16Type
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double value1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double value2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double value3;
        internal double Value1 { get => value1; set => value1 = value; }
        internal double Value2 { get => value2; set => value2 = value; }
        internal double Value3 { get => value3; set => value3 = value; }

        internal byte[] GetData()
        {
            // Byte 0 is never written and keeps its default of zero.
            var payload = new byte[7];

            Array.Copy(Value1.EncodeF16(), 0, payload, 1, 2);
            Array.Copy(Value2.EncodeF16(), 0, payload, 3, 2);
            Array.Copy(Value3.EncodeF16(), 0, payload, 5, 2);

            return payload;
        }

        internal void SetData(byte[] value)
        {
            // Each value is read from its own pair of bytes, so the order of these three
            // assignments does not change the result.
            Value3 = value.GetSubArray(5, 2).DecodeF16();
            Value2 = value.GetSubArray(3, 2).DecodeF16();
            Value1 = value.GetSubArray(1, 2).DecodeF16();
        }
    }

    public abstract class DPTF16F16F16<T> : StructuredDPT<T> where T : DPTF16F16F16Type
    {
        private const int PAYLOAD_LENGHT = 2 * 3 * 8;
        private static readonly LogManagerFactory _log = LogManager.GetLogger<DPTF16F16F16<T>>();

        private ValueLimit valueLimit;

        public DPTF16F16F16(string id, string name, ValueLimit limits)
        {
            ID = id;
            Name = name;
            DataLengthInBits = PAYLOAD_LENGHT;
            // Activator.CreateInstance<T> needs a public parameterless constructor on T; without
            // one it throws MissingMethodException at run time.
            Value = Activator.CreateInstance<T>();
            valueLimit = limits;
        }

        public override byte[] GetData()
        {
            var value = GetValue().GetData();

            return value;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;
            var validPayload = (payload.Length == GetDataLength());
            if (!validPayload)
            {
                _log.Warn("Payload has different length than expected. Payload: " + payload.Length + ". Expected: " + GetDataLength());
            }
            else
            {
                if (payload[0] > 0b00000000)
                {
                    _log.Warn("Payload has no 0-Bit seperator: " + payload[0] + ". Expected: " + 0b00000000);
                    validPayload = false;
                }
            }

            if (validPayload)
            {
                // The telegram is decoded into a fresh instance, so the current Value object is
                // not modified by the decoding itself.
                T value = Activator.CreateInstance<T>();
                value.SetData(payload);
                result = SetValue(value);
            }

            return result;
        }

        internal override bool ValidateValue(T value)
        {
            // The non-short-circuit & evaluates every comparison. A NaN in any field makes its
            // comparison false and so fails the check. With limits 0 to 100, {10, 50, 120} gives
            // resultMin true and resultMax false.
            var resultMin =
                value.Value1 >= valueLimit.MinValue
                & value.Value2 >= valueLimit.MinValue
                & value.Value3 >= valueLimit.MinValue;

            var resultMax =
                value.Value1 <= valueLimit.MaxValue
                & value.Value2 <= valueLimit.MaxValue
                & value.Value3 <= valueLimit.MaxValue
                ;
            return resultMin & resultMax;
        }
    }
}
