/*
 * Declares a DPTFloat16 datapoint type, giving the base ID DPT294.001, an electric current name
 * and ValueLimit(0xF, 16).
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTValueCurr : DPTFloat16
    {
        public DPTValueCurr() : base("DPT294.001", "DPT294.001 Electric current (A)", new ValueLimit(0xF, 16))
        {
            // nothing to do
        }
    }
}
