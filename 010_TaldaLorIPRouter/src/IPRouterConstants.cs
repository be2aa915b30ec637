/*
 * Holds the fixed values the router uses when describing itself: the bus medium and device status
 * for the search response, and the serial framing of 8 data bits, one stop bit and even parity. A
 * few of the values are static fields that are assigned in the static constructor.
 */
using TaldaLor.IP.Interface.ProtocolData.DIB;
using System.IO.Ports;

namespace TaldaLor.IP.Router
{
    /// <summary>
    /// Contains all constants which are used by the IP.Router library.
    /// </summary>
    public static class IPRouterConstants
    {
        #region Const

        internal const KNXMedium KNX_MEDIUM = KNXMedium.TP1;
        internal const DeviceStatus DEVICE_STATUS = DeviceStatus.NormalMode;
        internal const int DATA_BITS = 8;
        internal const StopBits STOP_BITS = StopBits.One;
        internal const Parity PARITY = Parity.Even;

        #endregion //Const

        #region Static

        /// <summary>
        /// This field and the capabilities array are mutable static arrays, and both get their
        /// contents in the static constructor.
        /// </summary>
        internal static byte[] PROJECT_INSTALLATION_ID;
        internal const byte IP_ASSIGNMENT_METHOD = 0x01;
        internal const byte TTL = 0x10;
        internal static byte[] KNX_NET_IP_DEVICE_CAPABILITIES;

        /// <summary>
        /// It is set to 20 by the static constructor.
        /// </summary>
        internal static byte MAX_NUMBER_OF_TUNNELLING_CHANNELS;

        /// <summary>
        /// This is the only public member; all the others are internal.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 30;

        #endregion //Static

        #region Constructor

        static IPRouterConstants()
        {
            PROJECT_INSTALLATION_ID = new byte[] { 0, 0 };
            KNX_NET_IP_DEVICE_CAPABILITIES = new byte[] { 0x00, 0x01 };
            MAX_NUMBER_OF_TUNNELLING_CHANNELS = 20;
        }

        #endregion //Constructor
    }
}
