/*
 * Kind of destination address: zero is individual, one is group.
 */
namespace TaldaLor.Interface.Driver
{
    public enum DestinationAddressType
    {
        IndividualAddress = 0,
        GroupAddress = 1
    }
}
