/*
 * Declares datapoint type 13.016 on the Int32 template, passing only its ID and name.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTReactiveEnergy : DPTInt32
{
    public DPTReactiveEnergy() : base("13.016",  "DPT_ReactiveEnergy") { }
}
