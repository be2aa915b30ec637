namespace TaldaLor.TP.LLD
{
    /// <summary>
    /// Enum OperationMode
    /// </summary>
    public enum OperationMode
    {
        /// <summary>
        /// The normal
        /// The default
        /// </summary>
        Normal = 0,

        /// <summary>
        /// The busmonitor
        /// </summary>
        Busmonitor = 1
    }
}
