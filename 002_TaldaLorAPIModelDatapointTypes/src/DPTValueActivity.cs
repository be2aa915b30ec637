/*
 * Declares a DPTFloat32 datapoint type whose constructor hands ID DPT303.003 and an activity name
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueActivity : DPTFloat32
    {
        public DPTValueActivity() : base("DPT303.003", "DPT303.003 Activity (1/s)")
        {
            // nothing to do
        }
    }
}
