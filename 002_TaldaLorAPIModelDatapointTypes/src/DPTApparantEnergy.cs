/*
 * Declares datapoint type 13.011, DPT_ApparantEnergy, by passing its ID and name to the DPTInt32
 * base constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 13.011
    /// </summary>
    public class DPTApparantEnergy : DPTInt32
    {
        public DPTApparantEnergy() : base("13.011", "DPT_ApparantEnergy")
        {
        }
    }
}
