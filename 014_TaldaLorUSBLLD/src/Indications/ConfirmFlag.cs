/*
 * Confirmation outcome with two values: zero means no error, one means error.
 */
namespace TaldaLor.USB.LLD.Indications;

internal enum ConfirmFlag
{
    NoError = 0x00,
    Error = 0x01
}
