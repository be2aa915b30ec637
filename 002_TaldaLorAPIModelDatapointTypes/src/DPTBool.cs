#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBool data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_Bool <br />
    /// Number: 1.001 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBool : EnumeratedDPT<DPTBoolValues>
    {
        /// <summary>
        /// Single bit on the bus; DataLengthInBits below must match this constant.
        /// </summary>
        private const int numberOfBits = 1;

        /// <summary>
        /// Initializes a new instance of the DPTBool class.
        /// </summary>
        public DPTBool()
        {
            ID = "1.001";
            Name = "DPT_Bool";
            DataLengthInBits = 1;
            // False is the value a new instance reports before anything is assigned.
            Value = DPTBoolValues.False;
        }
    }
}
