/*
 * Has exactly the attributes of DatapointBase and adds no members of its own.
 */
namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class DatapointSubtype : DatapointBase {
    }
}
