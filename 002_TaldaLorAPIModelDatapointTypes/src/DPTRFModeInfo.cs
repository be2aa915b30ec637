/*
 * Maps an eight-bit RF mode info datapoint to a DPTRFModeInfoType holding the Asynchronous,
 * BiBatMaster and BiBatSlave flags. HandleTelegram checks the payload length against
 * GetDataLength, decodes byte 1 and passes the result to SetValue. GetData writes the current
 * flags back into byte 1 of a two-byte array.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTRFModeInfo : StructuredDPT<DPTRFModeInfoType>
    {
        #region Fields
        /// <summary>
        /// Определяет логгер.
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRFModeInfo>();
        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFModeInfo"/> class.
        /// </summary>
        public DPTRFModeInfo()
        {
            ID = "20.103";
            Name = "RF-ModeInfo";
            DataLengthInBits = AccumulatedBitLength;

            Value = new DPTRFModeInfoType();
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

            return SetValue(DPTRFModeInfoType.GetValue(payload[1]));
        }

        /// <summary>
        ///     Gets the datastream of the specific class.
        /// </summary>
        public override byte[] GetData()
        {
            // Byte 0 stays zero and only byte 1 carries the flags. They are written at the same
            // bit indices that GetValue(byte) reads (0 Asynchronous, 1 BiBatMaster, 2 BiBatSlave),
            // so encoding and decoding round-trip.
            var result = new byte[2];
            result[1] = GetValue().GetValue();

            return result;
        }

        #endregion
    }
}
