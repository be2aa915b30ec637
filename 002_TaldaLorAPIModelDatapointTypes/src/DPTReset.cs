using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// The reset trigger is one bit long.
    /// </summary>
    public class DPTReset : EnumeratedDPT<DPTResetValues>
    {
        #region Fields

        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTReset"/> class.
        /// </summary>
        public DPTReset()
        {
            ID = "1.017";
            Name = "Trigger";
            //Тип данных одного бита для DPT_Reset
            DataLengthInBits = AccumulatedBitLength;

            // The value starts as INVALID rather than as a real trigger value, so it has to be set
            // before it means anything.
            Value = DPTResetValues.NoAction;
        }

        #endregion Constructors
    }
}
