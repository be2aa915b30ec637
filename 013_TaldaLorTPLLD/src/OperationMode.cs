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
        Operation = 0,

        /// <summary>
        /// The busmonitor
        /// </summary>
        Busmonitor = 1
    }
}
