/*
 * Declares datapoint type 21.001 as an eight-bit enumeration over DPTPriorityValues, with High as
 * its initial value.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPriority : EnumeratedDPT<DPTPriorityValues>
{
    private const int MAX_PRIORITY = 8;

    public DPTPriority()
    {
        ID = "21.001";
        Name = "DPT_Priority";
        DataLengthInBits = 8;
        Value = DPTPriorityValues.High;
    }
}
