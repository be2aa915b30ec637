/*
 * Defines the contract for the router's stored settings: device identity and language, the ZeroMQ
 * and backbone IP addresses, serial or USB tunnelling parameters, the monitoring multicast
 * address, filter mode and connection-lost mail alerts. Callers seed it through SetDefaults with
 * the available IP interfaces and USB devices, and can subscribe to four change events.
 */
using TaldaLor.IP.Router.Common.Model;
using System;
using System.Collections.Generic;
using System.Net;

namespace TaldaLor.IP.Router.Common.Configuration
{
    /// <summary>
    /// Base configuration interface
    /// </summary>
    public interface IConfigurationRepository
    {
        // Default
        void SetDefaults(IEnumerable<IPInterface> interfaces, IEnumerable<UsbDevice> usbDevices);

        string Version { get; }

        bool IsFirstRun { get; }

        string Language { get; set; }

        string DeviceName { get; set; }

        string PhysicalAddress { get; set; }
        
        // ZeroMQ
        System.Net.IPAddress ZeroMQAddress { get; set; }

        // Tunneling
        event EventHandler ModeChanged;

        int BaudRate { get; set; }

        string ComPort { get; set; }

        UsbDevice UsbDevice { get; set; }

        // Routing Backbone
        IPAddress IpAddress { get; set; }

        /// <summary>
        /// Raised for the ZeroMQ address, even though it is declared among the routing backbone
        /// members.
        /// </summary>
        event EventHandler ZeroMQAddressChanged;

        // Monitoring
        event EventHandler MulticastAddressChanged;

        event EventHandler IpAddressChanged;

        IPAddress MulticastAddress { get; set; }

        // Filters
        string GroupAddressType { get; set; }

        bool IsNormalMode { get; set; }

        bool SendMailOnConnectionLost { get; set; }

        string ConnectionLostEventMailAddress { get; set; }
    }
}
