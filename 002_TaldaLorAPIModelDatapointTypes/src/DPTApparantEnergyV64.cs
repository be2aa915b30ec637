#region --- Using Statements ---

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is the implementation of the DPTApparantEnergyV64 data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_ApparantEnergyV64 <br />
    /// Number: 29.011 <br />
    /// Unit: VAh
    /// </remarks>
    public class DPTApparantEnergyV64 : DPTInt64
    {
        /// <summary>
        /// Initializes a new instance of the DPTApparantEnergyV64 class.
        /// </summary>
        public DPTApparantEnergyV64()
            : base(/* ID       = */ "29.011",
                   /* NAME     = */ "DPT_ApparantEnergyV64")
        {
        }
    }
}
