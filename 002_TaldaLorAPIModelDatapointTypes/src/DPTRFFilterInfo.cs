/*
 * Maps an eight-bit RF filter info datapoint to a DPTRFFilterInfoType holding three flags.
 * HandleTelegram checks the payload length against GetDataLength, decodes byte 1 and passes the
 * result to SetValue. GetData packs the current flags back into byte 1 of a two-byte array.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTRFFilterInfo : StructuredDPT<DPTRFFilterInfoType>
    {
        #region Fields
        /// <summary>
        /// Определяет логгер.
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRFFilterInfo>();
        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFFilterInfo"/> class.
        /// </summary>
        public DPTRFFilterInfo()
        {
            ID = "20.101";
            Name = "RF-FilterInfo";
            DataLengthInBits = AccumulatedBitLength;

            Value = new DPTRFFilterInfoType();
        }
        #endregion

        #region Methods

        public override bool HandleTelegram(byte[] payload)
        {
            // A payload of the wrong length is logged and rejected with false, so the stored value
            // is left unchanged.
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            return SetValue(DPTRFFilterInfoType.GetValue(payload[1]));
        }

        /// <summary>
        ///     Gets the datastream of the specific class.
        /// </summary>
        public override byte[] GetData()
        {
            // Byte 0 stays zero and only byte 1 carries the flags. They are written at the same
            // bit indices that GetValue(byte) reads (0 DoA, 1 KNXSN, 2 DoAAndKNXSN), so encoding
            // and decoding round-trip.
            var result = new byte[2];
            result[1] = GetValue().GetValue();

            return result;
        }

        #endregion
    }
}
