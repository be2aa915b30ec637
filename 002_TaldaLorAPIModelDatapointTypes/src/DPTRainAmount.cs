/*
 * Declares datapoint type 9.021 on the DPTFloat16 template, limited to 0 through 670760.96.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTRainAmount : DPTFloat16
{
    public DPTRainAmount() : base("9.021", "DPT_RainAmount", new(0, 670760.96f)) { }
}
