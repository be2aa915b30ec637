using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Linq;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// DPTInt64 provides a signed 64 bit value with value range from -9223372036854775808 – +9223372036854775807.
    /// </summary>
    public abstract class DPTInt64 : SimpleDPT<Int64>
    {
        /// <summary>
        /// Shared by every subclass, so log entries name DPTInt64 rather than the concrete
        /// datapoint type.
        /// </summary>
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTInt64>();

        /// <summary>
        /// List of supported IDs for this datapoint type.
        /// </summary>
        public static string[] AVAILABLE_IDS =
        {
            "-",
            "DPT_NbrofDriveCyclesContinuous_ContinL_64Bits",
            "DPT_PartActivEnergykVARh_ContinL_64Bits"
            , "29.010", "29.011"
        };

        private const int DATALENGTH = 64;

        private DPTInt64() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID of the datapoint type</param>
        public DPTInt64(string id, string name)
        {
            if (!AVAILABLE_IDS.Contains(id))
            {
                DPTInt64._logger.Error("For {0} unsupported ID", id);
                // An unknown id leaves ID, Name, DataLengthInBits and Value at their defaults, so
                // the instance still exists but is not set up.
                return;
            }

            ID = id;
            Name = name;
            DataLengthInBits = 64; //see specs
            Value = (Int64)0;
        }

        public override byte[] GetData()
        {
            byte[] retVal = null;

            // The bus sends the most significant byte first, so on little-endian hosts the bytes
            // from BitConverter are reversed. For example, 1 becomes 00 00 00 00 00 00 00 01.
            var needsReverse = false;
            //Check if system is little-endian or big-endian
            if (BitConverter.IsLittleEndian)
            {
                needsReverse = true;
            }

            retVal = BitConverter.GetBytes(GetValue());

            if (needsReverse) Array.Reverse(retVal);

            // Puts a zero leading byte in front, so the result is one byte longer than the eight
            // value bytes, matching the layout HandleTelegram reads.
            return retVal.PrependByteArray(0x00);
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var retVal = false;

            if (payload.Length != GetDataLength())
            {
                DPTInt64._logger.Warn("Actual payload length {0} does not comply with expected payload length {1}", payload.Length, GetDataLength());

                return retVal;
            }
            else
            {
                // Any non-zero leading byte is rejected and the value stays as it was.
                if (payload[0] > 0x00)
                {
                    DPTInt64._logger.Warn("Actual payload[0] {0} does not comply with expected payload length 0", payload[0], 0);
                    return retVal;
                }
                else
                {
                    //https://stackoverflow.com/questions/27548430/convert-byte-array-to-uint16/27548496
                    //However, the bytes within the ushort will be reversed depending on the endianness of your platform.

                    var data = payload.GetSubArray(1, payload.Length - 1);

                    if (BitConverter.IsLittleEndian)
                    {
                        // Turns the big-endian bus order back into host order before conversion;
                        // without this, little-endian hosts would read the bytes in reverse.
                        Array.Reverse(data);
                    }

                    retVal = SetValue(BitConverter.ToInt64(data, 0));
                }
            }
            return retVal;
        }
    }
}
