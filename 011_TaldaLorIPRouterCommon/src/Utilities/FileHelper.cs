namespace TaldaLor.IP.Router.Common.Utilities
{
    /// <summary>
    /// Contains file helper methods.
    /// </summary>
    public static class FileHelper
    {
        #region Public Methods and Operators

        /// <param name="fileName">The file name.</param>
        public static void AllowAllUserAccessConfigFile(string fileName)
        {
        }

        #endregion
    }
}
