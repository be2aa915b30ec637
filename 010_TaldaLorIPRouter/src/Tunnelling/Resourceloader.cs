/*
 * Format strings for the log entries of the data link layer connection handler. The caller fills
 * them by position, so the number of arguments passed must match the placeholders in each text.
 * ConnsBuffer and NewBufferState have no placeholders and serve as labels.
 */
namespace TaldaLor.IP.Router.Tunnelling
{
  /// <summary>
  /// Log texts of the data link layer connection handler.
  /// </summary>
  internal static class Resourceloader
  {
    internal const string IndividualAddressAlreadyInConnectionList = "Individual address {0} is already in the connection list.";
    internal const string AddedIndividualAddress = "Added individual address {0} to the connections.";
    internal const string RemoveFromConnections = "Removing {0} from the connections.";
    internal const string PositiveConfirmationReceived = "Positive confirmation received for {0}: {1}";
    /// <summary>
    /// Takes two arguments: {0} names the connection and {1} the message the confirmation retires.
    /// </summary>
    internal const string ReceivingPositiveConfirmationForMessages = "Positive confirmation for {0} retires message {1}";
    internal const string ConnsBuffer = "connection buffer";
    internal const string NoMessagesNotSendingAnything = "No messages for {0}, not sending anything.";
    /// <summary>
    /// Takes two arguments, the target first and the discarded item second, like
    /// NoConnectionAvailableDiscardingTelegram.
    /// </summary>
    internal const string NoConnection = "No connection for {0}, discarding {1}";
    internal const string MessageReceivedForPhysicalAddress = "Message received for {0}: {1}";
    internal const string AddingMessageAsNonActive = "Queueing message {0}";
    internal const string NewBufferState = "new buffer state";
    internal const string NoConnectionAvailableDiscardingTelegram = "No connection to {0}, discarding telegram {1}";
    internal const string SendingMessageToTheKnxGateway = "Sending message {0}";
    internal const string DiscardingMessageAsIndicationNotForMeFromAddress = "Message from {0} passed to the IP client: {1}";
    /// <summary>
    /// Ends with a colon, as a header for the messages logged after it.
    /// </summary>
    internal const string CurrentMessagesStateForConn = "Current messages ({0}):";
  }
}
