/*
 * Declares a DPTFloat32 datapoint type whose constructor gives the base ID DPT306.008 and a radian
 * angle name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueAngleRad : DPTFloat32
    {
        public DPTValueAngleRad() : base("DPT306.008", "DPT306.008 AngleRad (rad)")
        {
            // nothing to do
        }
    }
}
