/*
 * Telegram priority levels valued zero to three; System is the default.
 */
namespace TaldaLor.Interface.Driver
{
    public enum Priority
    {
        System = 0,
        Normal = 1,
        Urgent = 2,
        Low = 3
    }
}
