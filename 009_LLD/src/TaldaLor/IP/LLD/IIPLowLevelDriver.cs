using TaldaLor.IP.Interface.CommonType;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TaldaLor.IP.LLD
{
    /// <summary>
    /// Also IDisposable, so whoever creates a driver must dispose it.
    /// </summary>
    public interface IIPLowLevelDriver : TaldaLor.Interface.Driver.ILowLevelDriver, System.IDisposable
    {
        /// <summary>
        /// Searches for ip interfaces in the current network
        /// </summary>
        /// <param name="searchRequestTimeoutMs">Required. Timeout in ms for one broadcast per network adapter.</param>
        /// <param name="networkAdapterAddress">Optional. Filters for a specific network adapter.</param>
        Task<IEnumerable<IPInterfaceSearch>> GetIPInterfaces(int searchRequestTimeoutMs, IPAddress networkAdapterAddress = null);
        /// <summary>
        /// The timeout in ms applies to the description request. networkAdapterAddress is optional,
        /// as in GetIPInterfaces.
        /// </summary>
        Task<IPInterfaceDescription> GetIPInterfaceDescription(IPEndPoint destinationAddress, bool isNat, int descriptionRequestTimeoutMs, IPAddress networkAdapterAddress = null);
        TaldaLor.Interface.Driver.DriverResult OpenConnection(IPEndPoint destinationEndPoint, bool isNat, bool isRouting, IPAddress networkAdapterAddress = null);
    }
}
