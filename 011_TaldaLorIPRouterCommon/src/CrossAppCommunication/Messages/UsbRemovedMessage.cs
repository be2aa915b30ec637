/*
 * Counterpart of UsbAddedMessage for removal, with the same string field, the same framing and a
 * matching deserializing branch in MessageParser under its own name.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class UsbRemovedMessage : BaseMessage
    {
        public static string name = nameof(UsbRemovedMessage);

        string _usbDevice;

        public string UsbDevice
        {
            get { return _usbDevice; }
            set { _usbDevice = value; }
        }

        public override string GetName()
        {
            return name;
        }

        public override string EncodeMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(startMessageIndicatior);
            sb.Append(messageSeperator);
            sb.Append(GetName());
            sb.Append(messageSeperator);
            // The payload must follow a second separator, since MessageParser deserializes only
            // the third piece of its split.
            sb.Append(ObjectSerializer.SerializeObject<UsbRemovedMessage>(this));
            return sb.ToString();
        }
        public override string ToString()
        {
            // A null device prints as "UsbRemovedMessage: Device=".
            return $"{nameof(UsbRemovedMessage)}: Device={UsbDevice}";
        }
    }
}
