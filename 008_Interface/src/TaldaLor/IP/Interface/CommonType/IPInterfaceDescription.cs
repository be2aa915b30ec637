/*
 * Extends IPInterface with a manufacturer ID, plus the address and listening port of a connected
 * router.
 */
using System.Net;

namespace TaldaLor.IP.Interface.CommonType
{
    public class IPInterfaceDescription : IPInterface
    {
        public byte[] ManufacturerID { get; set; }

        public IPAddress RouterAddress { get; set; }

        public int ConnectedRoutersListeningPort { get; set; }
    }
}
