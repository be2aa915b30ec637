using TaldaLor.Interface;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Settings;
using TaldaLor.TP.LLD.Connection;
using System.Collections.Generic;
using System.Net;

namespace TaldaLor.IP.Router
{
    internal static class IPRouterHelper
    {
        #region static

        /// <summary>
        /// Gets or sets the ip router settings.
        /// </summary>
        internal static IPRouterSettings IPRouterSettings { get; set; }

        #endregion //static

        #region Methods

        /// <summary>
        /// Get serial port parameters out of router settings.
        /// </summary>
        internal static SerialPortParameters GetSerialPortParameters()
        {
            // The baud rate is fixed at 19200; only the port name comes from the settings.
            return new SerialPortParameters(
                IPRouterHelper.IPRouterSettings.COMPort,
                19200,
                IPRouterConstants.DATA_BITS,
                IPRouterConstants.STOP_BITS,
                IPRouterConstants.PARITY);
        }

        /// <summary>
        /// Get the multicast addresses.
        /// </summary>
        internal static List<IPAddress> GetMulticastAddresses()
        {
            // The shared multicast address always comes first. The configured address is added
            // only when it differs, so the list holds no duplicate: one entry when both match,
            // otherwise two.
            var addresses = new List<IPAddress>();
            addresses.Add(Interface.Constants.DEFAULT_MULTICAST_ADDRESS);
            // Requires IPRouterSettings to be assigned before this call.
            if (!Interface.Constants.DEFAULT_MULTICAST_ADDRESS.Equals(IPRouterSettings.RoutingMulticastAddress))
            {
                addresses.Add(IPRouterSettings.RoutingMulticastAddress);
            }
            return addresses;
        }

        /// <summary>
        /// Returns a new IPEndPoint based on a host endpoint object.
        /// </summary>
        internal static IPEndPoint CreateEndPoint(HostProtocolAddressInformation HPAI)
        {
            return new IPEndPoint(HPAI.IPAddress, HPAI.PortNumber);
        }

        /// <summary>
        /// Gets the correct device state byte out of a knx and ip connection object.
        /// </summary>
        internal static byte GetDeviceState(Connection.IKnxConnection knxConnection, IPConnection connection)
        {
            // Bit 0 tracks whether the bus connection state value is 0, and bit 2 whether the IP
            // connection state is 1; all other bits stay clear.
            // For example, with both conditions true, bits 0 and 2 are set and the byte reads 0x05.
            byte deviceState = 0;
            deviceState = deviceState.BoolToBit(0, (int)knxConnection.State.State == 0);
            deviceState = deviceState.BoolToBit(2, (int)connection.State == 1);
            return deviceState;
        }

        #endregion //Methods
    }
}
