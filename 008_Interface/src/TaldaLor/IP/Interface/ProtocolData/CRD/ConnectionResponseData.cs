namespace TaldaLor.IP.Interface.ProtocolData.CRD
{
    /// <summary>
    /// Connection Response Data can be related to:
    /// - device management
    /// - tunnelling
    /// </summary>
    public abstract class ConnectionResponseData
    {
        /// <summary>
        /// Each subtype writes its own length byte first and its connection type second.
        /// </summary>
        internal abstract byte[] ToBytes();
    }
}
