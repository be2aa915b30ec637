/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT289.011 and a surface charge density name
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueChargeDensitySurface : DPTFloat32
    {
        public DPTValueChargeDensitySurface() : base("DPT289.011", "DPT289.011 Charge Density Surface (C/m²)")
        {
            // nothing to do
        }
    }
}
