#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBuildingModeNext data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BuildingModeNext <br />
    /// Number: 250.104 <br />
    /// Unit: []
    /// </remarks>
    public class DPTBuildingModeNext : DPTU16N8<DPTBuildingModeNextValues>
    {
        /// <summary>
        /// Initializes a new instance of the DPTBuildingModeNext class.
        /// </summary>
        public DPTBuildingModeNext()
            : base(/* ID    = */ "250.104",
                   /* NAME  = */ "DPT_BuildingModeNext")
        {

        }
    }
}
