using System.Net;

namespace TaldaLor.IP.Interface.Models
{
    /// <summary>
    /// Properties of an IP configured KNXnet/IP device defined with this class
    /// </summary>
    public class IPConfigurationInfo
    {
        /// <summary>
        /// IP Address of a gateway, if no gateway available all zeros will be used
        /// </summary>
        public IPAddress GatewayAddress { get; set; }

        /// <summary>
        /// this bit defines whether the KNXnet/IP device has DHCP enabled
        /// </summary>
        public bool IsDHCPEnabled { get; set; }
    }
}
