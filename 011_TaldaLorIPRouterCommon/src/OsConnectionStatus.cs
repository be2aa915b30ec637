/*
 * Carries two independent flags, Closing and ReClose, with no logic.
 */
namespace TaldaLor.IP.Router.Common
{
    public class OsConnectionStatus
    {
        public bool Closing { get; set; }

        public bool ReClose { get; set; }
    }
}
