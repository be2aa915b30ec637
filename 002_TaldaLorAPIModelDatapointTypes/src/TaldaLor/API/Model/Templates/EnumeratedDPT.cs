/*
 * Stores an enum member of T and moves it to and from bytes. A one-byte type sends the value
 * itself. A longer type sends a zero leading byte followed by the value in big-endian order.
 * HandleTelegram checks the length and requires that leading byte to be zero. It then rebuilds the
 * integer and accepts it only if T defines it.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// This is a base class for all enumerated datapoint types.
    /// EnumeratedDPT contains enumeration of a given semantic.
    /// Examples: DPT_HVACMode contains Auto, Comfort, Standby, Night,
    /// Frost Protection; DPT_DHWMode contains Auto, LegionellaProtection
    /// </summary>
    public abstract class EnumeratedDPT<T> : DatapointType
    {
        private static readonly LogManagerFactory _Logger = LogManager.GetLogger<EnumeratedDPT<T>>();

        public T GetValue()
        {
            return (T)Value;
        }

        public void SetValue(T value)
        {
            Value = value;
        }

        public override byte[] GetData()
        {
            // Convert.ToByte throws OverflowException if the value exceeds 255.
            if (GetDataLength() == 1)
            {
                return new byte[]
                {
                    Convert.ToByte(Value)
                };
            }

            byte[] retValue;
            int value, b;

            retValue = new byte[GetDataLength()];
            value = Convert.ToInt32(Value);
            // The loop stops before index 0, so the first byte stays zero; e.g. length 3 and value
            // 0x0102 give 00 01 02. Bits that do not fit the remaining bytes are dropped.
            b = GetDataLength() - 1;

            while (b > 0)
            {
                retValue[b] = (byte)(value & 0xFF);
                value = value >> 8;
                b--;
            }

            return retValue;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool retValue;

            if (payload.Length != GetDataLength())
            {
                _Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                retValue = false;
            }
            else if (GetDataLength() > 1 && payload[0] > 0)
            {
                // A nonzero leading byte on a multi-byte payload is rejected, and 0 is passed as
                // the type argument of the message.
                _Logger.Warn(Strings.UNKNOWN_MINOR_VERSION__0__FOR_TYPE__1_, payload[0], 0);
                retValue = false;
            }
            else
            {
                byte[] bytes;
                int value;

                // Multi-byte payloads drop the leading byte, so only the value bytes are combined.
                bytes = payload.Length == 1 ? payload : payload.GetSubArray(1, payload.Length - 1);
                value = 0;

                for (int i = 0; i < bytes.Length; i++)
                {
                    // Bytes are combined big-endian; e.g. 01 02 gives 258. The 0x1F mask keeps the
                    // shift within 0–31.
                    value |= bytes[i] << (((bytes.Length - 1 - i) * 8) & 0x1F);
                }

                // Values that are not declared members of T are rejected, including combinations
                // of flag members.
                if (Enum.IsDefined(typeof(T), value))
                {
                    Value = value;
                    retValue = true;
                }
                else
                {
                    _Logger.Warn("Value for {0} not defined in payload {1}", typeof(T).Name, BitConverter.ToString(payload));
                    retValue = false;
                }
            }

            return retValue;
        }
    }
}
