#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTApparantEnergykVAh data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_ApparantEnergykVAh <br />
    /// Number: 13.010 <br />
    /// Unit: kVA/h
    /// </remarks>
    public class DPTApparantEnergykVAh : DPTInt32
    {
        /// <summary>
        /// Initializes a new instance of the DPTApparantEnergykVAh class.
        /// </summary>
        public DPTApparantEnergykVAh()
            : base(/* ID       = */ "13.010",
                   /* NAME     = */ "DPT_ApparantEnergykVAh")
        {
        }
    }
}
