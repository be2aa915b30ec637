/*
 * Key names for the appSettings entries that ConfigurationRepository reads and writes. The strings
 * themselves are the lookup keys, so renaming a value leaves any setting stored under the old name
 * unread.
 */
namespace TaldaLor.IP.Router.Common.Configuration
{
    /// <summary>
    /// Keys of the appSettings entries ConfigurationRepository reads and writes.
    /// </summary>
    public static class WellknowConfig
    {
        public const string IsFirstRun = "IsFirstRun";
        public const string Version = "Version";
        public const string Language = "Language";
        public const string DeviceName = "DeviceName";
        public const string PhysicalAddress = "PhysicalAddress";
        public const string SelectedZeroMQAddress = "SelectedZeroMQAddress";
        public const string BaudRate = "BaudRate";
        public const string ComPort = "ComPort";
        /// <summary>
        /// The USB interface is stored under two keys, one for its name and one for its device
        /// path.
        /// </summary>
        public const string UsbDeviceName = "UsbDeviceName";
        public const string UsbDevicePath = "UsbDevicePath";
        public const string SelectedIpAddress = "SelectedIpAddress";
        public const string GroupAddressType = "GroupAddressType";
        public const string MulticastAddress = "MulticastAddress";
        public const string IsNormalMode = "IsNormalMode";
        /// <summary>
        /// This key and MailAddressOnConnectionLost together hold the mail notification setting and
        /// its target.
        /// </summary>
        public const string SendMailOnConnectionLost = "SendMailOnConnectionLost";
        public const string MailAddressOnConnectionLost = "MailAddressOnConnectionLost";
    }
}
