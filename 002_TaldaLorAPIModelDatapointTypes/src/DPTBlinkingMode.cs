#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBlinkingMode data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BlinkingMode <br />
    /// Number: 20.1012 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBlinkingMode : EnumeratedDPT<DPTBlinkingModeValues>
    {
        /// <summary>
        /// One octet on the bus; DataLengthInBits below must stay equal to this constant.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBlinkingMode class.
        /// </summary>
        public DPTBlinkingMode()
        {
            ID = "20.1012";
            Name = "DPT_BlinkingMode";
            DataLengthInBits = 8;
            // NoOperation is the value a new instance carries until a caller assigns another
            // member.
            Value = DPTBlinkingModeValues.BlinkingDisabled;
        }
    }
}
