#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTChangeoverMode data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_ChangeoverMode <br />
    /// Number: 20.107 <br />
    /// Unit: []
    /// </remarks>
    public class DPTChangeoverMode : EnumeratedDPT<DPTChangeoverModeValues>
    {
        /// <summary>
        /// One octet on the bus; keep DataLengthInBits below equal to this value.
        /// </summary>
        private const int numberOfBits = 8;

        /// <summary>
        /// Initializes a new instance of the DPTChangeoverMode class.
        /// </summary>
        public DPTChangeoverMode()
        {
            ID = "20.107";
            Name = "DPT_ChangeoverMode";
            DataLengthInBits = 8;
            // Auto is the value a new instance reports before anything is assigned.
            Value = DPTChangeoverModeValues.Auto;
        }
    }
}
