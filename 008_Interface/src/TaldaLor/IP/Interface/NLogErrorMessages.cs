/*
 * Format texts for log entries written when a connection request information block or a device
 * information block fails to parse; each takes one argument.
 */
namespace TaldaLor.IP.Interface
{
    /// <summary>
    /// Log texts of the KNXnet/IP structure decoders; {0} is the offending data or value.
    /// </summary>
    internal static class NLogErrorMessages
    {
        internal const string CRI_CONNECTIONINFORMATION_PARSE_UNKNOWN_LENGTH = "CRI has an invalid length: {0}";
        internal const string CRI_CONNECTIONINFORMATION_PARSE_UNKNOWN_CONNECTIONTYPE = "CRI connection type not supported: {0}";
        /// <summary>
        /// The manufacturer and service family texts name the field that failed, so a log line
        /// shows which check rejected the block.
        /// </summary>
        internal const string DIB_MANUFACTURERDATA_PARSE_FROM_DIBLENGTH = "Manufacturer DIB has an invalid length: {0}";
        internal const string DIB_MANUFACTURERDATA_PARSE_FROM_NULL = "Manufacturer DIB has an invalid type code: {0}";
        internal const string DIB_MANUFACTURERDATA_PARSE_FROM_MANUFACTURERID = "Manufacturer DIB has an unknown manufacturer: {0}";
        internal const string DIB_SERVICEFAMILIES_PARSE_DIBLENGTH_GREATER_THEN_MAX = "Service families DIB has an invalid length: {0}";
        internal const string DIB_SERVICEFAMILIES_PARSE_DIBTYPECODE_NOTSERVICEFAMILIES = "Service families DIB has an invalid type code: {0}";
    }
}
