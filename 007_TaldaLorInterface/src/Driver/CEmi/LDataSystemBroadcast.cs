/*
 * Sets broadcast kind, with the default value 0 being BroadcastType and 1 SystemBroadcast.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    enum LDataSystemBroadcast
    {
        BroadcastType = 0x00,
        SystemBroadcast = 0x01
    }
}
