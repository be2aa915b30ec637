/*
 * Property ids of the device object, sent as the byte property id of property requests.
 */
namespace TaldaLor.Interface.Driver.PID
{
    public enum DeviceObjectPID : byte
    {
        SERIAL_NUMBER = 11,
        PROGRAM_VERSION = 13,
        DEVICE_CONTROL = 14,
        ROUTING_COUNT = 51,
        PROG_MODE = 54,
        MAX_APDU_LENGTH = 56,
        DEVICE_DESCRIPTOR_TYPE = 83
    }
}
