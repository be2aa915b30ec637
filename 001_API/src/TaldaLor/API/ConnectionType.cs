namespace TaldaLor.API
{
	/// <summary>
	/// Defines how a connection is made
	/// </summary>
	public enum ConnectionType
	{
        /// <summary>
        /// No connection available
        /// </summary>
        None = 0,

		/// <summary>
		/// Twisted Pair connection
		/// </summary>
		DataLink = 1,

		/// <summary>
		/// USB connection
		/// </summary>
		USB = 2,

		/// <summary>
		/// IP connection
		/// </summary>
		IP = 3,
	}
}
