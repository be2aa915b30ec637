/*
 * Common status values; only NotConnected, valued zero, is defined.
 */
namespace TaldaLor.Interface.CommonType
{
    public enum Status
    {
        NotConnected
    }
}
