/*
 * Declares a DPTFloat16 datapoint type, passing its ID and name labels and a DPTValueWsp
 * lower-to-upper ValueLimit to the base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueWsp : DPTFloat16
    {
        public DPTValueWsp():base(Labels.DPTValueWsp,
            Labels.DPTValueWsp_Name,
            new ValueLimit(Limits.DPTValueWsp_LowerValue, Limits.DPTValueWsp_UpperValue)
            )
        {

        }
    }
}
