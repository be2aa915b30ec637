/*
 * Holds a fixed-width text datapoint value and converts it to and from a 14-byte character field.
 * A static constructor fills the ID and name tables that the instance constructor checks before it
 * sets ID, Name, the 112-bit length and an empty Value. If either check fails, the constructor
 * logs an error and returns, leaving those members unset. GetData writes one byte per character
 * and passes the buffer through PrependByteArray with 0x00. HandleTelegram runs ValidatePayload
 * first, then turns every non-zero byte into a character and hands the text to SetValue.
 */
using System;
using System.Linq;
using System.Text;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public abstract class DPTString : SimpleDPT<string>
    {
        private static readonly LogManagerFactory logger;

        /// <summary>
        /// The ID and name tables are checked independently, so any listed ID is accepted together
        /// with any listed name.
        /// </summary>
        public static string[] AVAILABLE_IDS;
        public static string[] AVAILABLE_NAMES;

        private const int DATA_LENGTH_IN_BITS = 112;
        private const int DATA_LENGTH_IN_BYTES = 14;

        static DPTString()
        {
            logger = LogManager.GetLogger<DPTString>();

            AVAILABLE_IDS = new[] { "16.000", "16.001", "228.001", "232.000" };
            AVAILABLE_NAMES = new[] { "ASCII", "Latin-1", "DPT_String_8859_1", "DPT_String_ASCII" };
        }

        #region CTOR

        public DPTString(string id, string name)
        {
            if (!AVAILABLE_IDS.Contains(id))
            {
                logger.Error("ID {0} is not a supported for {1}", id);
                return;
            }

            if (!AVAILABLE_NAMES.Contains(name))
            {
                logger.Error("Unit {0} is not supported for {1}", name);
                return;
            }

            ID = id;
            Name = name;
            DataLengthInBits = DATA_LENGTH_IN_BITS;
            Value = "";
        }

        #endregion CTOR

        #region IDPT IMPLEMENTATION

        public override byte[] GetData()
        {
            var data = new byte[DATA_LENGTH_IN_BYTES];

            // Each char is cast to a byte, which keeps its low 8 bits. The loop assumes the value
            // has at most 14 characters, the bound ValidateValue checks, and bytes past the end of
            // the text stay zero.
            for (var i = 0; i < GetValue().Length; ++i)
                data[i] = ((byte)GetValue()[i]);

            return data.PrependByteArray(0x00);
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (!ValidatePayload(payload))
                return false;

            var data = payload;

            var result = new StringBuilder();

            for (var i = 0; i < data.Length; i++)
            {
                var charValue = data[i];

                // Zero bytes are skipped rather than ending the text. This covers the leading
                // byte, which ValidatePayload requires to be zero, and any padding, so a zero in
                // the middle simply joins the text around it.
                if (charValue > 0x00)
                    result.Append((char)charValue);
            }

            return SetValue(result.ToString());
        }

        #endregion IDPT IMPLEMENTATION

        #region HELPER

        protected virtual bool ValidatePayload(byte[] payload)
        {
            bool res;

            // Accepts a payload only if its length equals GetDataLength() and its first byte is
            // zero. Any other payload is logged as a warning and rejected.
            switch (payload.Length == GetDataLength() ? false : true)
            {
                case false:
                    switch (payload[0] > 0 ? false : true)
                    {
                        case false:
                            logger.Warn("Payload {0} is not zero terminated for {1}", payload[0], 0);
                            res = false;
                            break;
                        default:
                            res = true;
                            break;
                    }
                    break;
                default:
                    logger.Warn("Payload {0} has invalid size for {1}", payload.Length, GetDataLength());
                    res = false;
                    break;
            }

            return res;
        }

        internal override bool ValidateValue(string value)
        {
            // Counts characters, not encoded bytes: a 14-character string passes and a
            // 15-character one fails.
            return value.Length <= DATA_LENGTH_IN_BYTES;
        }

        #endregion HELPER
    }
}
