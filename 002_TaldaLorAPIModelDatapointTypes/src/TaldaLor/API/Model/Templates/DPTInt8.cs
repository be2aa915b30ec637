using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Linq;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// DPTInt8 provides a signed 8-bit value with value range from -128 – 127.
    /// </summary>
    public abstract class DPTInt8 : SimpleDPT<sbyte>
    {
        /// <summary>
        /// Log entries name DPTInt8 for every subclass.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTInt8>();

        /// <summary>
        /// List of supported IDs for this datapoint type.
        /// </summary>
        public static string[] AVAILABLE_IDS =
        {
            "-",
            "DPT_Value_1_Count"
            , "DPST-6-1", "14.015"
        };

        private const int DATALENGTH = 8;

        private DPTInt8() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID of the datapoint type</param>
        public DPTInt8(string id, string name)
        {
            if (!AVAILABLE_IDS.Contains(id))
            {
                DPTInt8._logger.Error("For {0} unsupported ID", id);
                // An unknown id returns early, so ID, Name, DataLengthInBits and Value keep their
                // defaults.
                return;
            }

            ID = id;
            Name = name;
            DataLengthInBits = 8; //see specs
            Value = (sbyte)0;
        }

        /// <summary>
        /// Every sbyte from -128 to 127 is accepted, so no range check takes place.
        /// </summary>
        internal override bool ValidateValue(sbyte value)
        {
            return true;
        }

        public override byte[] GetData()
        {
            byte[] retVal = new byte[2];
            // Byte 0 stays zero as the leading byte, and the value goes in byte 1 as its
            // two's-complement bit pattern, so -1 is sent as 0xFF.
            retVal[1] = (byte)GetValue();
            return retVal;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var retVal = false;

            if (payload.Length != GetDataLength())
            {
                DPTInt8._logger.Warn("Actual payload length {0} does not comply with expected payload length {1}", payload.Length, GetDataLength());

                return retVal;
            }
            else
            {
                //the first byte will be used later (to address eventual following datapoints with the 6-bit-wide payload attached to the APCI part of the Group Service Telegram)
                if (payload[0] > 0x00)
                {
                    DPTInt8._logger.Warn("Actual payload[0] {0} does not comply with expected payload length 0", payload[0], 0);
                    return retVal;
                }
                else
                {
                    // Reinterprets the bits instead of checking range, so 0xFF reads as -1 and
                    // 0x80 as -128.
                    retVal = SetValue((sbyte)payload[1]);
                }
            }
            return retVal;
        }
    }
}
