/*
 * Names the command a telegram carries, from group value and address services through property
 * services to Connect, Disconnect, Ack and Nak. Unknown is zero, so an undecoded telegram defaults
 * to it.
 */
namespace TaldaLor.Interface.Driver
{
    public enum TelegramCommandType
    {
        Unknown = 0,
        GroupValueRead,
        GroupValueResponse,
        GroupValueWrite,
        IndividualAddressWrite,
        IndividualAddressRead,
        IndividualAddressResponse,
        IndividualAddressSerialNumberRead,
        IndividualAddressSerialNumberResponse,
        IndividualAddressSerialNumberWrite,
        PropertyValueExtRead,
        PropertyValueExtResponse,
        PropertyValueExtWriteConfirm,
        PropertyValueExtWriteConCon,
        PropertyValueExtWriteUnknown,
        DomainAddressWrite,
        DomainAddressRead,
        Connect,
        Disconnect,
        Ack,
        Nak
    }
}
