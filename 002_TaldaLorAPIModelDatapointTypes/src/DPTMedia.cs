/*
 * Packs four medium flags into a three-byte payload and reads them back. DPTMediaType holds the
 * flags, and DPTMedia exposes them as a structured datapoint. HandleTelegram checks the telegram
 * length, decodes it with FromByteArray and stores the result through SetValue. GetData encodes
 * the current value with ConvertToByteArray.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTMediaType
    {
        public bool TP1 { get; set; } = false;
        public bool PL110 { get; set; } = false;
        public bool RF { get; set; } = false;
        public bool KNXIP { get; set; } = false;
        #region ctor
        public DPTMediaType()
        {
        }
        #endregion

        public override string ToString()
        {
            return $"TP1: {TP1}, PL110: {PL110}, RF: {RF}, KNXIP: {KNXIP}";
        }
        #region internal
        internal byte[] ConvertToByteArray()
        {
            // Only byte 2 carries data, with each flag at its own bit position (TP1 1, PL110 2, RF
            // 4, KNXIP 5), so the order of these calls does not change the result; bytes 0 and 1
            // stay zero.
            var result = new byte[3];
            result[2] = TaldaLor.Interface.Extensions.BoolToBit(result[2], 2, this.PL110);
            result[2] = TaldaLor.Interface.Extensions.BoolToBit(result[2], 4, this.RF);
            result[2] = TaldaLor.Interface.Extensions.BoolToBit(result[2], 1, this.TP1);
            result[0] = 0;
            result[2] = TaldaLor.Interface.Extensions.BoolToBit(result[2], 5, this.KNXIP);
            result[1] = 0;
            return result;
        }
        /// <summary>
        /// Reads only byte 2 and ignores bytes 0 and 1. There is no length check here, so the
        /// payload needs at least three bytes; HandleTelegram calls this only after the length
        /// matches GetDataLength.
        /// </summary>
        internal static DPTMediaType FromByteArray(byte[] payload)
        {
            var result = new DPTMediaType();
            result.KNXIP = TaldaLor.Interface.Extensions.BitBoolValue(payload[2], 5);
            result.TP1 = TaldaLor.Interface.Extensions.BitBoolValue(payload[2], 1);
            result.PL110 = TaldaLor.Interface.Extensions.BitBoolValue(payload[2], 2);
            result.RF = TaldaLor.Interface.Extensions.BitBoolValue(payload[2], 4);
            return result;
        }
        #endregion
    }
    public class DPTMedia : StructuredDPT<DPTMediaType>
    {
        #region ctor
        public DPTMedia()
        {
            ID = "DPT_Media";
            Name = "Media";
            DataLengthInBits = MediaBits;
            Value = new DPTMediaType();

        }

        #endregion

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTMedia>();
        private const int MediaBits = 16;

        public override bool HandleTelegram(byte[] payload)
        {
            // A length mismatch logs a warning and returns false without calling SetValue, so the
            // stored value stays as it was.
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            return SetValue(DPTMediaType.FromByteArray(payload));
        }

        public override byte[] GetData()
        {
            var result = GetValue().ConvertToByteArray();
            return result;
        }
    }
}
