namespace TaldaLor.IP.Router.Common.Model
{
    public static class Device
    {
        /// <summary>
        /// Longest text a device field holds: the 30 octets of the KNXnet/IP device friendly name.
        /// </summary>
        public const int MAX_CHARS = Interface.Constants.FRIENDLY_NAME_LENGTH;
    }
}
