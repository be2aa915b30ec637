/*
 * Datapoint defined only by the ID and name it passes to DPTInt8.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValue1Count : DPTInt8
    {
        public DPTValue1Count()
            : base(
                "14.015",
                "21カウント値 (1バイト)")
        {
        }
    }
}
