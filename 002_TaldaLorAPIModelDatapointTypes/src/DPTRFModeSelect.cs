using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// The mode selection is 8 bits long and defaults to Asynchronous.
    /// </summary>
    public class DPTRFModeSelect : EnumeratedDPT<DPTRFModeSelectValues>
    {
        #region Fields

        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFModeSelect"/> class.
        /// </summary>
        public DPTRFModeSelect()
        {
            ID = "20.104";
            Name = "RF-ModeSelect";

            DataLengthInBits = AccumulatedBitLength;
            Value = DPTRFModeSelectValues.Asynchronous;
        }
        #endregion Constructors
    }
}
