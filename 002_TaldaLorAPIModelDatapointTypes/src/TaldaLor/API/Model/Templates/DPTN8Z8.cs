/*
 * Models a two-byte structured datapoint made of an enum code and a status/command byte.
 * DPTN8Z8Type<T> holds both parts and converts them to and from a three-byte payload whose index 0
 * is left zero. DPTN8Z8<T> wraps that type: HandleTelegram checks the payload length, the leading
 * byte and whether the code byte names an enum member, then parses a fresh DPTN8Z8Type and passes
 * it to SetValue. The read flag given at construction is reused for every StatusCommand created,
 * including those parsed from the bus.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Reflection;

namespace TaldaLor.API.Model.Templates
{
    public class DPTN8Z8Type<T>
    {
        private bool _isReadDatapoint;

        public T Value { get; set; }
        
        public StatusCommand StatusCommand { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DPTN8Z8Type(bool isReadDatapoint)
        {
            // T is checked at runtime, so a non-enum T throws before any state is set.
            if (!typeof(T).GetTypeInfo().IsEnum)
            {
                throw new Exception("Generic type has to be an enum too!");
            }

            this.StatusCommand = new StatusCommand(isReadDatapoint);

            _isReadDatapoint = isReadDatapoint;
        }

        /// <summary>
        /// Get byte-array to send it back to the bus.       
        /// </summary>
        /// <returns>byte[]</returns>
        internal byte[] GetPayload()
        {
            byte[] retVal = null;
            retVal = new byte[3];
            // Index 0 stays zero; the enum's numeric value must fit in 0..255 or Convert.ToByte
            // throws.
            retVal[1] = Convert.ToByte(Value);

            retVal[2] = this.StatusCommand.ToByte();

            return retVal;
        }

        /// <summary>
        /// Init the content from the bus.
        /// </summary>
        /// <param name="payload">bytes from the bus</param>
        internal void InitFromBus(byte[] payload)
        {
            // No length or enum check happens here; HandleTelegram performs both before calling
            // this method.
            this.Value = (T)Enum.ToObject(typeof(T), payload[1]);
            this.StatusCommand = TaldaLor.API.Model.Templates.StatusCommand.FromByte(_isReadDatapoint, payload[2]);
        }

        public override string ToString()
        {
            return String.Format("Value: {0} - StatusCommand: {1}", Value, this.StatusCommand);
        }

    }

    public abstract class DPTN8Z8<T> : StructuredDPT<DPTN8Z8Type<T>>
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTN8Z8<T>>();

        private const int DATALENGTH = 16;

        private bool _isReadDatapoint;

        public DPTN8Z8(string id, string name, bool isReadDatapoint = true)
        {
            if (!typeof(T).GetTypeInfo().IsEnum)
            {
                throw new Exception("Generic type has to be an enum too!");
            }

            ID = id;
            Name = name;
            // 16 bits covers the code and status bytes; the payloads handled are three bytes
            // because index 0 is reserved.
            DataLengthInBits = 16; //see specs

            Value = new DPTN8Z8Type<T>(isReadDatapoint);
            _isReadDatapoint = isReadDatapoint;
        }

        public override byte[] GetData()
        {
            byte[] retVal = null;

            retVal = (Value as DPTN8Z8Type<T>).GetPayload();

            return retVal;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var retVal = false;

            if (payload.Length != GetDataLength())
            {
                DPTN8Z8<T>._logger.Warn("Actual payload length {0} does not comply with expected payload length {1}", payload.Length, GetDataLength());

                return retVal;
            }
            else
            {
                //the first byte will be used later (to address eventual following datapoints with the 6-bit-wide payload attached to the APCI part of the Group Service Telegram)
                if (payload[0] > 0x00)
                {
                    DPTN8Z8<T>._logger.Warn("Actual payload[0] {0} does not comply with expected payload length 0", payload[0], 0);
                    return retVal; 
                }

                // Rejects codes with no named member; for example, 7 is refused when the enum
                // names only 0 to 5.
                if (!Enum.IsDefined(typeof(T), (int)payload[1])) 
                {
                    DPTN8Z8<T>._logger.Warn("Actual payload[1] {0} does not comply with expected enum", payload[1]);
                    return retVal;
                }
                else
                {
                    // A new instance is parsed with the same read flag, so the status byte is
                    // decoded the same way as at construction.
                    DPTN8Z8Type<T> data = new DPTN8Z8Type<T>(_isReadDatapoint);
                    data.InitFromBus(payload);
                    retVal = SetValue(data);
                }
            }
            return retVal;
        }
    }
}
