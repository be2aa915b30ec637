#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTBuildingModeZ data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BuildingModeZ <br />
    /// Number: 2.1004 [obsolete] <br />
    /// Unit: []
    /// </remarks>
    public class DPTBuildingModeZ : DPTN8Z8<DPTBuildingModeValues>
    {
        /// <summary>
        /// Private parameterless constructor chains to the public one with true, so instances built
        /// through it are always read data points.
        /// </summary>
        private DPTBuildingModeZ()
            : this(true) 
        {

        }

        /// <summary>
        /// Initializes a new instance of the DPTBuildingModeZ class.
        /// </summary>
        /// <param name="isReadDatapoint">Set this to true to make this data point readable. Default is 'read'.</param>
        public DPTBuildingModeZ(bool isReadDatapoint = true)
            : base(/* ID      = */ "2.1004",
                   /* NAME    = */ "DPT_BuildingModeZ",
                   /* isRead  = */ isReadDatapoint)
        {

        }
    }
}
