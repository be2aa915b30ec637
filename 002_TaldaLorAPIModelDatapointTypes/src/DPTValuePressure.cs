/*
 * Declares a DPTFloat32 datapoint type passing ID DPT303.007 and a pressure name to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValuePressure : DPTFloat32
    {
        public DPTValuePressure() : base("DPT303.007", "DPT303.007 Pressure (Pa)")
        {
            // nothing to do
        }
    }
}
