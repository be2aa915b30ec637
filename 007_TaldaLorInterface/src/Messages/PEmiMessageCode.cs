/*
 * Byte message codes of the PEmi link: connection lost, data indication, data confirmation.
 */
namespace TaldaLor.Interface.Messages
{
    public enum PEmiMessageCode : byte
    {
        PM_CONNECTION_LOST = 0x01,
        L_DATA_IND = 0x29,
        L_DATA_CON = 0x2E
    }
}
