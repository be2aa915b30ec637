namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
    /// <summary>
    /// Connection Request Information part of the Connection Request Package
    /// </summary>
    public abstract class ConnectionRequestInformation
    {
        /// <summary>
        /// Encodes the service specific part of the connection request package to it's byte array representing the package.
        /// </summary>
        /// <returns>
        /// Byte array representing the current <see cref="ConnectionRequestInformation" /> class.
        /// </returns>
        internal abstract byte[] Encode();
    }
}
