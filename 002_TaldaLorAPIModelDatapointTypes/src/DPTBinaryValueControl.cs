#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBinaryValueControl data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BinaryValue_Control <br />
    /// Number: 2.002 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBinaryValueControl : EnumeratedDPT<DPTBinaryValueControlValues>
    {
        /// <summary>
        /// Two bits: one control bit and one value bit; DataLengthInBits below must match.
        /// </summary>
        private const int numberOfBits = 2;

        /// <summary>
        /// Initializes a new instance of the DPTBinaryValueControl class.
        /// </summary>
        public DPTBinaryValueControl()
        {
            ID = "2.002";
            Name = "DPT_BinaryValue_Control";
            DataLengthInBits = 2;
            // controlled_forced_off is the starting value, so a new instance already carries the
            // control bit combination it names.
            Value = DPTBinaryValueControlValues.Low;
        }
    }
}
