/*
 * Declares a DPTFloat32 datapoint type that passes ID DPT289.003 and a volume charge density name
 * to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueChargeDensityVolume : DPTFloat32
    {
        public DPTValueChargeDensityVolume() : base("DPT289.003", "DPT289.003 Charge Density Volume (C/m³)")
        {
            // nothing to do
        }
    }
}
