/*
 * Extends IPInterface with the IP address and port of an interface, and formats them as a single
 * string.
 */
using System;
using System.Net;

namespace TaldaLor.IP.Interface.CommonType
{
    public class IPInterfaceSearch : IPInterface
    {
        public IPAddress IPAddress { get; set; }
        public int PortNumber { get; set; }

        public override string ToString()
        {
            // Joins name, MAC, address and port in that order, with the literal !=BLANK=! between
            // each pair.
            return String.Format("{0}!=BLANK=!{1}!=BLANK=!{2}!=BLANK=!{3}", FriendlyName, MACAddress, IPAddress, PortNumber);
        }
    }
}
