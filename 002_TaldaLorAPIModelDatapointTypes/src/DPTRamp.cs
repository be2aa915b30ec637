/*
 * Declares datapoint type 1.007 as a one-bit enumeration over DPTRampValues, with NoRamp as its
 * initial value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTRamp : EnumeratedDPT<DPTRampValues>
{
    private const int MAX_RAMP = 1;

    public DPTRamp()
    {
        ID = "1.007";
        Name = "DPT_Ramp";
        DataLengthInBits = MAX_RAMP;
        Value = DPTRampValues.NoRamp;
    }
}
