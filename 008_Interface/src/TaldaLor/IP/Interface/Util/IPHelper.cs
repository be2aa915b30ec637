/*
 * Discovers local network facts from the machine's network interfaces: IPv4 LAN addresses, subnet
 * mask, default gateway, broadcast address, MAC address and DHCP state. A public IP is found by
 * downloading a web page and cutting text out of it. The broadcast and gateway lookups both start
 * from the first LAN address that FindLanAddresses returns. Every member is static and holds no
 * state except the shared logger.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TaldaLor.IP.Interface.Util;

public class IPHelper
{
    private static readonly LogManagerFactory Logger = LogManager.GetLogger<IPHelper>();
    /// <summary>
    /// Collects the IPv4 unicast addresses of interfaces that are up, skipping loopback. The result
    /// is in interface enumeration order. If enumeration throws, the error is logged and the
    /// addresses gathered so far are still returned.
    /// </summary>
    public static List<IPAddress?> FindLanAddresses()
    {
        IPInterfaceProperties? ipProps = null!;
        var physical = new List<IPAddress?>();

        try
        {
            var nics = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up);

            foreach (var nic in nics)
            {
                ipProps = nic.GetIPProperties();

                // IPv4 is InterNetwork; IPv6 is InterNetworkV6

                var addrs = from x in ipProps.UnicastAddresses
                            select x.Address;

                foreach (var addr in addrs)
                {
                    // InterNetwork indicates that an address is an IPv4 address.
                    if (addr.AddressFamily != AddressFamily.InterNetwork)
                        continue;

                    if ((ipProps.GatewayAddresses == null || addr.Equals(IPAddress.Loopback)))
                        continue;

                    physical.Add(addr);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(nameof(FindLanAddresses), ex);
        }

        return physical;
    }
    /// <summary>
    /// Returns the first address from FindLanAddresses, or null when none qualify, so which
    /// interface wins depends on the operating system's ordering.
    /// </summary>
    public static IPAddress? FindLanAddress()
    {
        return FindLanAddresses().FirstOrDefault();
    }

    /// <summary>
    /// Stops at the first interface that owns lanAddress and reports that interface's first gateway
    /// and whether it uses DHCP. It returns null when lanAddress is null or no interface has it.
    /// Unlike the other lookups it rethrows after logging.
    /// </summary>
    public static IPConfigurationInfo? GetLocalIPConfigurationInfo(IPAddress lanAddress)
    {
        try
        {
            if (lanAddress == null)
                return null;
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                var ipProperties = networkInterface.GetIPProperties();

                foreach (var ip in from ip in ipProperties.UnicastAddresses.Select(i => i.Address)
                                   where ip.Equals(lanAddress)
                                   select ip)
                {
                    return new IPConfigurationInfo
                    {
                        GatewayAddress = ipProperties.GatewayAddresses.Select(g => g.Address)
                                                     .FirstOrDefault(),
                        IsDHCPEnabled = ipProperties.GetIPv4Properties()
                                                    .IsDhcpEnabled
                    };
                }
            }
            return null;
        }
        catch (Exception ex)
        {
            Logger.Error(nameof(GetLocalIPConfigurationInfo), ex);
            throw;
        }
    }

    /// <summary>
    /// Downloads a page and returns the text between a fixed offset after a styled div marker and
    /// the last closing div. Transport failures are logged at Info level and any other error at
    /// Error level; both yield null.
    /// </summary>
    public static async Task<string?> GetPublicIPAddress()
    {
        string? ip = null;
        try
        {
            using var httpClient = new HttpClient();
            using var result     = await httpClient.GetAsync("https://www.whatsmyip.org/");
            var       content    = await result.Content.ReadAsStringAsync();
            var       s          = content;
            // The constant is added to the marker's start index to skip past the marker text
            // before the address.
            var startIndex = s.IndexOf("<div style=\"font-size: 35px;font-weight: bold;\">") + 52;
            var lastIndex = s.LastIndexOf("</div>");
            ip = s.Substring(startIndex, lastIndex - startIndex);
        }
        catch (HttpRequestException e)
        {
            Logger.Info("Error checking public IP {Message}", e.Message);
            return null;
        }
        catch (Exception e)
        {
            Logger.Error(nameof(GetPublicIPAddress), e);
            return null;
        }
        return ip;
    }

    public static IPAddress? FindLanAddressOrLoopback() => FindLanAddress() ?? IPAddress.Loopback;

    /// <summary>
    /// Searches every interface, not only active ones, for a unicast entry equal to ipAddress and
    /// returns its IPv4 mask. A null or unknown address yields null.
    /// </summary>
    public static IPAddress? FindSubnetMask(IPAddress? ipAddress)
    {
        var foo = NetworkInterface.GetAllNetworkInterfaces();
        return (from adapter in foo from ipInfo in adapter.GetIPProperties().UnicastAddresses where ipInfo.Address.Equals(ipAddress) select ipInfo.IPv4Mask).FirstOrDefault();
    }
    /// <summary>
    /// Returns the first gateway, from any interface, whose bytes match ipAddress in all but the
    /// last byte. It returns null if there are no gateways or none match.
    /// </summary>
    public static IPAddress? FindDefaultGateway(IPAddress? ipAddress)
    {
        var gateways = GetGateways();

        // Count() enumerates the lazy gateway sequence once, and the loop below enumerates it
        // again, so the interfaces are queried twice.
        if (gateways == null || gateways.Count() == 0)
        {
            Logger.Info("No gateways");
            return null;
        }

        foreach (var gateway in gateways)
        {
            if (!IsGatewayAddress(ipAddress, gateway))
            {
                continue;
            }
            return gateway;
        }
        return null;
    }

    /// <summary>
    /// Returns the physical address of the first interface that is up, as a string of hex digits
    /// without separators.
    /// </summary>
    public static string? GetMACAddress()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
                               .Where(x => x.OperationalStatus == OperationalStatus.Up)
                               .Select(x => x.GetPhysicalAddress().ToString())
                               .FirstOrDefault();
    }

    /// <summary>
    /// Derives the broadcast address from the first LAN address and its mask. It returns null if
    /// either is missing.
    /// </summary>
    public static IPAddress? GetBroadcastAddress()
    {
        var ipAddress  = FindLanAddress();
        var subnetMask = FindSubnetMask(ipAddress);

        if (ipAddress == null || subnetMask == null)
        {
            return null;
        }
        var ipAdressBytes   = ipAddress.GetAddressBytes();
        var subnetMaskBytes = subnetMask.GetAddressBytes();

        if (ipAdressBytes.Length != subnetMaskBytes.Length)
        {
            throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
        }

        var broadcastAddress = new byte[ipAdressBytes.Length];

        for (var i = 0; i < broadcastAddress.Length; i++)
        {
            broadcastAddress[i] = (byte)((ipAdressBytes[i] & subnetMaskBytes[i]) | ~subnetMaskBytes[i]);
        }
        return new IPAddress(broadcastAddress);
    }

    /// <summary>
    /// Lazily yields every gateway address of every interface, whatever its status.
    /// </summary>
    private static IEnumerable<IPAddress> GetGateways()
    {
        var adapters = NetworkInterface.GetAllNetworkInterfaces();

        foreach (var adapter in adapters)
        {
            var adapterProperties = adapter.GetIPProperties();
            var gateways          = adapterProperties.GatewayAddresses;

            foreach (var gateway in gateways)
            {
                yield return gateway.Address;
            }
        }
    }

    private static bool IsGatewayAddress(IPAddress? address, IPAddress? gateway)
    {
        switch (address)
        {
            case null:
                Logger.Warn("IsGatewayAddress address is null");
                return false;
        }

        switch (gateway)
        {
            case null:
                Logger.Warn("IsGatewayAddress gateway is null");
                return false;
        }

        var checkTarget = address.GetAddressBytes();

        if (checkTarget.Length == 0)
        {
            Logger.Warn("IsGatewayAddress checkTarget.Length is not 4 ");
            return false;
        }

        var myGateway = gateway.GetAddressBytes();

        if (myGateway.Length == 0)
        {
            Logger.Warn("IsGatewayAddress myGateway.Length is not 4 ");
            return false;
        }

        // For IPv6 this compares the first 15 bytes. Addresses of different lengths never compare
        // equal.
        return myGateway.Take(myGateway.Length - 1).SequenceEqual(checkTarget.Take(checkTarget.Length - 1));
    }
}
