using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Data point 2.020 carries a signed relative value together with a status byte. It is given a
    /// 16-bit length even though GetData returns a three-byte array.
    /// </summary>
    public class DPTRelSignedValueZ : StructuredDPT<DPTRelSignedValueZType>
    {
        #region Fields
        /// <summary>
        /// Определяет логгер.
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTRelSignedValueZ>();

        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 16;

        private bool _isReadDatapoint; // Состояние команды управления

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRelSignedValueZ"/> class.
        /// </summary>
        private DPTRelSignedValueZ() : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRelSignedValueZ"/> class.
        /// </summary>
        /// <param name="isReadDatapoint">Является ли объект списка функций <see cref="FunctionListItem.FunctionList"/> - список управление(выход слева)/список состояния(справа выход(input создателя)) </param>
        public DPTRelSignedValueZ(bool isReadDatapoint=true)
        {
            // The ID, name and bit length are set here in the constructor, and the value is
            // created with the same read flag that is stored in the field.
            ID = "2.020";
            Name = "RelValueZ";
            DataLengthInBits = AccumulatedBitLength;

            Value = new DPTRelSignedValueZType(isReadDatapoint);

            _isReadDatapoint = isReadDatapoint;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///     Gets the datastream of the specific class.
        /// </summary>
        public override byte[] GetData()
        {
            var result = GetValue().GetData();

            return result;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Logger.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTRelSignedValueZType(_isReadDatapoint);
            value.SetValue(payload);
            return SetValue(value);
        }

        internal override bool ValidateValue(DPTRelSignedValueZType value)
        {
            // Only -100 to 100 is accepted, although sbyte can also hold -128 to -101 and 101 to
            // 127. For example, 101 is rejected.
            return value.RelSignedValue >= -100 && value.RelSignedValue <= 100;
        }
        #endregion Methods

    }
}
