/*
 * Holds network defaults, limits and protocol byte values as static fields that the rest of the
 * interface reads. Apart from two literal constants, each value is loaded by index from
 * StringResources or ArrayResources when the class is first initialized. A failed lookup or parse
 * there surfaces as a TypeInitializationException on first access to any static field.
 */
using System.Net;

namespace TaldaLor.IP.Interface
{
    public static class Constants
    {
        #region Public Fields

        /// <summary>
        /// IPAddress.Parse throws FormatException if the resource string is not a valid address,
        /// which aborts initialization of the whole class.
        /// </summary>
        public static IPAddress DEFAULT_MULTICAST_ADDRESS = IPAddress.Parse(StringResources.GetString(32404));

        public static int DEFAULT_MULTICAST_PORT_NUMBER = ArrayResources.GetInt(0);

        public static int DEFAULT_LISTENING_PORT_NUMBER = ArrayResources.GetInt(1);

        internal static int ProtocolRevision = ArrayResources.GetInt(2);

        internal static long ServerPortOffset = ArrayResources.GetInt(3);

        internal static long ControlTunnelTimeoutMs = ArrayResources.GetInt(4);

        /// <summary>
        /// Several fields share a resource index, so ControlTunnelTimeoutMs, DataTunnelTimeoutMs
        /// and RoutingRetryCount always start equal, and changing that one entry changes all three.
        /// </summary>
        internal static long DataTunnelTimeoutMs = ArrayResources.GetInt(4);

        internal static long HeartbeatFailureLimit = ArrayResources.GetInt(5);

        internal static long RoutingRetryCount = ArrayResources.GetInt(4);

        public static long KNX_NET_IP_SERVER_HEARTBEAT_REQUEST_TIMEOUT_MS = ArrayResources.GetInt(6);

        internal static int ServerConnectionLimit = ArrayResources.GetInt(2);

        internal static int ChannelIdleTimeout = ArrayResources.GetInt(7);

        internal static int ChannelRetryLimit = ArrayResources.GetInt(2);

        public static int HEARTBEAT_INTERVAL_MS = ArrayResources.GetInt(8);

        /// <summary>
        /// In an unchecked context the (byte) casts keep only the low eight bits, so resource
        /// values above 255 would wrap.
        /// </summary>
        internal static byte ServiceFamilyId = (byte)ArrayResources.GetInt(9);

        internal static byte TunnelLayerCode = (byte)ArrayResources.GetInt(10);

        internal static byte TunnelSlotIndex = (byte)ArrayResources.GetInt(7);

        internal static byte DescriptionTypeCode = (byte)ArrayResources.GetInt(11);

        internal static byte DescriptionLength = (byte)ArrayResources.GetInt(12);

        internal static byte SearchRequestFlags = (byte)ArrayResources.GetInt(11);

        internal static byte SearchResponseFlags = (byte)ArrayResources.GetInt(11);

        internal static byte DeviceStatusCode = (byte)ArrayResources.GetInt(9);

        internal static byte DeviceCapabilityMask = (byte)ArrayResources.GetInt(13);

        internal static byte SerialNumberSegment = (byte)ArrayResources.GetInt(9);

        /// <summary>
        /// Literal consts are compiled into callers and need no resource lookup.
        /// </summary>
        public const byte FRIENDLY_NAME_LENGTH = 30;

        internal const int ProtocolHeaderLength = 2;

        /// <summary>
        /// Built once during static initialization, and the single array instance is shared by
        /// every caller that reads this field.
        /// </summary>
        public static byte[] TALDALOR_MANUFACTURER_CODE = CreateManufacturerCode();

        #endregion

        #region Private Methods

        private static byte[] CreateManufacturerCode()
        {
            // Elements not assigned below stay zero. Both write positions must be smaller than
            // this length, or IndexOutOfRangeException stops type initialization.
            byte[] code = new byte[ArrayResources.GetInt(11)];
            code[ArrayResources.GetInt(1)] = (byte)ArrayResources.GetInt(7);
            code[ArrayResources.GetInt(7)] = (byte)ArrayResources.GetInt(14);
            return code;
        }

        #endregion
    }
}
