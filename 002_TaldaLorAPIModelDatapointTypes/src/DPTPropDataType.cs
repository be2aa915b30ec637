/*
 * Declares datapoint type 19.100 on the UInt16 template, limited to 0 through 255999999.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPropDataType : DPTUInt16
{
    public DPTPropDataType() : base("19.100", "DPT_PropDataType", 1, new(0, 255999999)) { }
}
