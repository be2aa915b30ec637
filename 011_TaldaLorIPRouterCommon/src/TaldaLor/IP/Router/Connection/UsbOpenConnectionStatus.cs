using System.Timers;

namespace TaldaLor.IP.Router.Connection
{
    public enum UsbOpenConnectionStatus
    {
        Ok,
        NoModemFound,
        NoValidModem,
        NotOurModem,

        /// <summary>
        /// The modem was found but its configuration is not usable.
        /// </summary>
        NoVaildConfig,

        SerialPortError,

        /// <summary>
        /// The port opened, yet the connection could not be set up.
        /// </summary>
        ConnectionSetupFailed,

        /// <summary>
        /// The connection was set up, yet the interface reports no bus.
        /// </summary>
        BusLost
    }
}
