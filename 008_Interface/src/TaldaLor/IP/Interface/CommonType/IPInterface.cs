using TaldaLor.Interface.Driver;
using System.Collections.Generic;
using System.Net;

namespace TaldaLor.IP.Interface.CommonType
{
    /// <summary>
    /// Common class for KNX IP Interface
    /// </summary>
    public abstract class IPInterface
    {
        /// <summary>
        /// The KNNX use medium
        /// </summary>
        public string KNXMedium { get; set; }

        /// <summary>
        /// Device Status 
        /// </summary>
        public string DeviceStatus { get; set; }

        /// <summary>
        /// Individual Adress of the KNX IP Interface
        /// </summary>
        public IndividualAddress IndividualAddress { get; set; }

        /// <summary>
        /// Project Installation Identifier
        /// </summary>
        public string ProjectInstallationIdentifier { get; set; }

        /// <summary>
        /// Serial Number
        /// </summary>
        public byte[] SerialNumber { get; set; }

        /// <summary>
        /// Routing Multicast Address
        /// </summary>
        public IPAddress RoutingMulticastAddress { get; set; }

        /// <summary>
        ///MAC Address
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// Friendly Name
        /// </summary>
        public string FriendlyName { get; set; }

        /// <summary>
        /// ServiceFamilies Support
        /// </summary>
        public List<string> ServiceFamilies { get; set; }
    }
}
