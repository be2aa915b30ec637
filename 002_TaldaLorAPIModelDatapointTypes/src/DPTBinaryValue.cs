#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBinaryValue data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BinaryValue <br />
    /// Number: 1.002 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBinaryValue : EnumeratedDPT<DPTBinaryValueValues>
    {
        /// <summary>
        /// Single-bit type, so the enumeration must only hold the two values a bit can carry.
        /// </summary>
        private const int numberOfBits = 1;

        /// <summary>
        /// Initializes a new instance of the DPTBinaryValue class.
        /// </summary>
        public DPTBinaryValue()
        {
            ID = "1.002";
            Name = "DPT_BinaryValue";
            DataLengthInBits = 1;
            // Off is the value a new instance reports before anything is assigned.
            Value = DPTBinaryValueValues.Low;
        }
    }
}
