#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBuildingMode data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BuildingMode <br />
    /// Number: 2.004 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBuildingMode : EnumeratedDPT<DPTBuildingModeValues>
    {
        /// <summary>
        /// One octet on the bus; DataLengthInBits below must stay equal to this constant.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTBuildingMode class.
        /// </summary>
        public DPTBuildingMode()
        {
            ID = "20.002";
            Name = "DPT_BuildingMode";
            DataLengthInBits = 8;
            // BuildingInUse is the value a new instance carries until a caller assigns another
            // member.
            Value = DPTBuildingModeValues.BuildingInUse;
        }
    }
}
