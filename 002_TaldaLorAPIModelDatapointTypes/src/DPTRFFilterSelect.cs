using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// The selection is 8 bits long and starts with all filtering enabled.
    /// </summary>
    public class DPTRFFilterSelect : EnumeratedDPT<DPTRFFilterSelectValues>
    {
        #region Fields
        /// <summary>
        /// Количество инициализированных накопленных бит.
        /// </summary>
        private const int AccumulatedBitLength = 8;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFFilterSelect"/> class.
        /// </summary>
        public DPTRFFilterSelect()
        {
            ID = "20.102";
            Name = "RF-FilterSelect";

            DataLengthInBits = AccumulatedBitLength;
            Value = DPTRFFilterSelectValues.FilteringByDomainAddressAndSerialNumberTable;
        }

        #endregion Constructors
    }
}
