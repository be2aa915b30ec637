/*
 * Ids of interface-independent properties; only ObjectType, one, is defined.
 */
namespace TaldaLor.Interface.Driver.PID
{
    public enum IndependentPropertiesPID : byte
    {
        ObjectType = 1
    }
}
