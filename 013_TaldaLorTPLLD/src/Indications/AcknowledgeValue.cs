namespace TaldaLor.TP.LLD.Indications
{
    /// <summary>
    /// Enum Acknowledge_Value
    /// </summary>
    internal enum AcknowledgeValue
    {
        /// <summary>
        /// The nak
        /// </summary>
        NAK = 12,

        /// <summary>
        /// The busy
        /// </summary>
        BUSY = 192,

        /// <summary>
        /// The ack
        /// </summary>
        ACK = 204
    }
}
