#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBurnerType data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BurnerType <br />
    /// Number: 20.008 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBurnerType : EnumeratedDPT<DPTBurnerTypeValues>
    {
        /// <summary>
        /// One octet on the bus; DataLengthInBits below must match this constant.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBurnerType class.
        /// </summary>
        public DPTBurnerType()
        {
            ID = "20.008";
            Name = "DPT_BurnerType";
            DataLengthInBits = 8;
            // Reserved is the value a new instance carries until a caller assigns another member.
            Value = DPTBurnerTypeValues.OneStage;
        }
    }
}
