/*
 * Format strings for the log entries of the tunnelling connection handler. The caller fills the
 * numbered placeholders by position, so the number of arguments must match the placeholders in
 * each text.
 */
namespace TaldaLor.IP.Router.Log
{
  /// <summary>
  /// Log texts of the tunnelling connection handler.
  /// </summary>
  internal static class Localization
  {
    /// <summary>
    /// {0}:{1} is the control endpoint and {2}:{3} the data endpoint of the connect request.
    /// </summary>
    internal const string ip_sender_rmi_connect_endpoint = "Connect request with wildcard control endpoint {0}:{1} and data endpoint {2}:{3}; answering the sender's endpoint.";
    internal const string ip_port_not_used = "Connect request with control port 0 ({0}:{1}) but data endpoint {2}:{3}; answering the sender's endpoint.";
    internal const string DeviceManagementConnection_already_taken = "The device management connection is already taken.";
    internal const string connect_no_free_address = "No tunnelling connection with a unique individual address is free.";
    internal const string connect_no_available_connection = "No tunnelling connection is free.";
    /// <summary>
    /// {0} is the communication channel id taken from the request.
    /// </summary>
    internal const string connection_id_not_RMI = "Communication channel {0} is no open connection.";
    internal const string ip_wrong_tunnelling_addresses_count = "Wrong number of tunnelling addresses.";
    internal const string ip_tunnelling_count_not_equals_address_count = "The number of tunnelling connections differs from the number of addresses.";
    internal const string ip_physicalAddress_own_physical_address = "A tunnelling address equals the router's own individual address.";
  }
}
