namespace TaldaLor.IP.Interface.Indications
{
    /// <summary>
    /// Base class for indications
    /// </summary>
    public abstract class BaseIndication
    {
        /// <summary>
        /// Literal representation
        /// </summary>
        /// <returns>the literal representation</returns>
        public abstract override string ToString();
        /// <summary>
        /// Access to the indication data as byte array
        /// </summary>
        public byte[] IndicationData { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">the indication data as byte array</param>
        public BaseIndication(byte[] data)
        {
            // The array is kept as given, so later changes by the caller show through
            // IndicationData.
            IndicationData = data;
        }
    }
}
