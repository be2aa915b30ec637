/*
 * Rebuilds a message object from a received string by checking the start indicator, splitting on
 * the separator and matching the second piece against each message type's static name. Types
 * without data are created with new, while types whose EncodeMessage appends a payload are
 * deserialized from the third piece. Recognised messages are logged at Info level; anything else
 * is logged as an error and yields null.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages {
	class MessageParser {
		static readonly LogManagerFactory log = LogManager.GetLogger<MessageParser>();

		/// <summary>
		/// Callers must handle null, which is returned for a missing indicator or an unknown name;
		/// a null input throws from StartsWith instead.
		/// </summary>
		public static BaseMessage TryParse(string message) {
			if(message.StartsWith(BaseMessage.startMessageIndicatior)) {
				// For "<||>Name|>payload" the split yields ["<|", "Name", "payload"] because empty
				// pieces are dropped; an input of just "<|" leaves one piece, so messages[1]
				// throws IndexOutOfRangeException.
				string[] messages = message.Split(new[] { BaseMessage.messageSeperator }, StringSplitOptions.RemoveEmptyEntries);
				// Names are compared with ordinal equality against each type's static name field,
				// which holds its class name, so a new message type needs its own branch here.
				if(messages[1] == StartRouterMessage.name) {
					log.Info("StartRouterMessage");
					return new StartRouterMessage();
				}
				else if(messages[1] == StopRouterMessage.name) {
					log.Info("StopRouterMessage");
					return new StopRouterMessage();
				}
				else if(messages[1] == RestartRouterMessage.name) {
					log.Info("RestartRouterMessage");
					return new RestartRouterMessage();
				}
				else if(messages[1] == ShowApplicationMessage.name) {
					log.Info("ShowApplicationMessage");
					return new ShowApplicationMessage();
				}
				else if(messages[1] == GetKnxConnectionStateMessage.name) {
					log.Info("GetKnxConnectionStateMessage");
					return new GetKnxConnectionStateMessage();
				}
				else if(messages[1] == KnxConnectionStateMessage.name) {
					log.Info("KnxConnectionStateMessage");
					// Only the third piece reaches the deserializer, so a payload that contains
					// "|>" arrives cut short, and a frame with no payload makes messages[2] throw.
					return ObjectSerializer.DeserializeObject<KnxConnectionStateMessage>(messages[2]);
				}
				else if(messages[1] == GetIpRouterStateMessage.name) {
					log.Info("GetIpRouterStateMessage");
					return new GetIpRouterStateMessage();
				}
				else if(messages[1] == IpRouterStateMessage.name) {
					log.Info("IpRouterStateMessage");
					return ObjectSerializer.DeserializeObject<IpRouterStateMessage>(messages[2]);
				}
                else if(messages[1] == GetUsbDevicesMessage.name) {
					log.Info("GetUsbDevicesMessage");
					return new GetUsbDevicesMessage();
				}
                else if(messages[1] == AvailableUsbDevicesMessage.name)
                {
					log.Info("AvailableUsbDevicesMessage");
					return ObjectSerializer.DeserializeObject<AvailableUsbDevicesMessage>(messages[2]);
				}
                else if(messages[1] == TestUsbConnectionMessage.name)
                {
					log.Info("TestUsbConnectionMessage");
					return ObjectSerializer.DeserializeObject<TestUsbConnectionMessage>(messages[2]);
				}
                else if(messages[1] == UsbAddedMessage.name)
                {
					log.Info("UsbAddedMessage");
					return ObjectSerializer.DeserializeObject<UsbAddedMessage>(messages[2]);
				}
                else if(messages[1] == UsbRemovedMessage.name)
                {
					log.Info("UsbRemovedMessage");
					return ObjectSerializer.DeserializeObject<UsbRemovedMessage>(messages[2]);
				}
                else if(messages[1] == TestUsbConnectionResponseMessage.name)
                {
					log.Info("TestUsbConnectionResponseMessage");
					return ObjectSerializer.DeserializeObject<TestUsbConnectionResponseMessage>(messages[2]);
				}
				else if(messages[1] == IPInterfacesMessage.name)
                {
					log.Info("IPInterfacesMessage");
					return ObjectSerializer.DeserializeObject<IPInterfacesMessage>(messages[2]);
				}
				else if(messages[1] == RequestIPInterfacesMessage.name)
				{
					log.Info("RequestIPInterfacesMessage");
					// Deserialized even though it has no data, matching its EncodeMessage, which
					// appends a payload; the same holds for the multicast request below.
					return ObjectSerializer.DeserializeObject<RequestIPInterfacesMessage>(messages[2]);
				}
                else if(messages[1] == UnhandledExceptionMessage.name)
                {
					log.Info("UnhandledExceptionMessage");
					return ObjectSerializer.DeserializeObject<UnhandledExceptionMessage>(messages[2]);
				}
				else if(messages[1] == GetMulticastAddressRequestMessage.name) {
					log.Info("GetMulticastAddressRequestMessage");
					return ObjectSerializer.DeserializeObject<GetMulticastAddressRequestMessage>(messages[2]);
				}
                else if(messages[1] == GetMulticastAddressResponseMessage.name) {
					log.Info("GetMulticastAddressResponseMessage");
					return ObjectSerializer.DeserializeObject<GetMulticastAddressResponseMessage>(messages[2]);
				}

				// Reached when the frame is well formed but no branch knows the name.
				log.Error("Message Name unknown: {0}", messages[1]);
				return null;
			}

			// Input that does not start with the indicator is rejected without splitting.
			log.Error("Message unknown: {0}", message);
			return null;
		}
	}
}
