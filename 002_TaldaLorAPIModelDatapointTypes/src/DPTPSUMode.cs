/*
 * Declares datapoint type 20.105 as an eight-bit enumeration over DPTPSUModeValues, with Disabled
 * as its initial value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPSUMode : EnumeratedDPT<DPTPSUModeValues>
{
    private const int MAX_PSUMODE = 8;
    public DPTPSUMode()
    {
        ID = "20.105";
        Name = "DPT_PSUMode";
        DataLengthInBits = MAX_PSUMODE;
        Value = DPTPSUModeValues.Disabled;
    }
}
