/*
 * Reuses DPTInt32 with no added members, only giving it the ID 232.000 and its name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 232.000
    /// </summary>
    public class DPTLongDeltaTimeSec : DPTInt32
    {
        public DPTLongDeltaTimeSec() : base("232.000", "DPTLongDeltaTimeSec")
        {
        }
    }
}
