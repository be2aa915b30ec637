/*
 * Datapoint defined only by the ID and name it passes to DPTInt32.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValue4Count : DPTInt32
    {
        public DPTValue4Count()
            : base(
                "14.084",
                "カウンター値32ビット符号付き")
        {
        }
    }
}
