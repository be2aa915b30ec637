/*
 * Declares datapoint type 2.004 as a two-bit enumeration over DPTRampControlValues, with
 * NoControl_0 as its initial value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTRampControl : EnumeratedDPT<DPTRampControlValues>
{
    private const int MAX_RAMP_CONTROL = 2;
    public DPTRampControl()
    {
        ID = "2.004";
        Name = "DPT_Ramp_Control";
        DataLengthInBits = MAX_RAMP_CONTROL;
        Value = DPTRampControlValues.NoControl_0;
    }
}
