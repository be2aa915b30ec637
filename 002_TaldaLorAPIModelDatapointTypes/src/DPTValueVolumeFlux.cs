/*
 * Declares a DPTFloat32 datapoint type built from its ID and name labels alone, with no
 * ValueLimit.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueVolumeFlux : DPTFloat32
    {
        public DPTValueVolumeFlux():base(Labels.DPTValueVolumeFlux,
            Labels.DPTValueVolumeFlux_Name
            )
        {

        }
    }
}
