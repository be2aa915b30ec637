using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TaldaLor.IP.Router.Common.Utilities{
    public class IPAddressHelper
    {
        /// <summary>
        /// Determines the next free ip address by a specific start ip address.
        /// </summary>
        /// <param name="startAt">The start at.</param>
        /// <param name="usedAddresses">The used addresses.</param>
        /// <returns>the next free ip address as an IPAddress object instance</returns>
        public static IPAddress NextAvailableAddress(IPAddress startAt, IEnumerable<IPAddress> usedAddresses)
        {
            // Recurses once per consecutive used address; a long run of used addresses means deep
            // recursion.
            IPAddress tryAddress = startAt;

            // Compares by value with Equals, so separate IPAddress instances of the same address
            // match.
            if (usedAddresses.Any(used => used.Equals(tryAddress)))
            {
                tryAddress = NextAddress(tryAddress);

                return NextAvailableAddress(tryAddress, usedAddresses);
            }

            return tryAddress;
        }

        /// <summary>
        /// Determines the next ip address.
        /// </summary>
        /// <param name="startAt">start ip address</param>
        /// <returns>next ip address</returns>
        /// <exception cref="Exception">if new Ip is reserved</exception>
        private static IPAddress NextAddress(IPAddress startAt)
        {
            byte[] address_bytes = startAt.GetAddressBytes();

            int cur_octet = 3;

            for (; cur_octet >= 1; cur_octet--)
            {
                if (address_bytes[cur_octet] != (byte)255)
                {
                    address_bytes[cur_octet]++;
                    break;
                }
            }

            if (cur_octet == 0)
            {
                // First octets of 223 or higher are not incremented, so addresses never carry into
                // 224 and above.
                if (address_bytes[0] >= 223)
                {
                    throw new Exception("Ip Adresse reserviert!");
                }

                address_bytes[0]++;
            }

            while (cur_octet != 3)
            {
                cur_octet++;
                address_bytes[cur_octet] = 0;
            }

            return new IPAddress(address_bytes);
        }
    }
}
