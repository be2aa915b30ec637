/*
 * Declares datapoint type 29.1202.1 on the U16Z8 template, limited to 0 through 255999999.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPowerKWZ : DPTU16Z8
{
    private DPTPowerKWZ() : this(true)
    { }

    public DPTPowerKWZ(bool isReadDatapoint = true) : base("29.1202.1", "DPT_PowerKWh", 1, new(0, 255999999), isReadDatapoint)
    { }
}
