/*
 * Announces a USB device as a plain string, sent in a serialized payload after the name and
 * restored by MessageParser through deserialization.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class UsbAddedMessage : BaseMessage
    {
        public static string name = nameof(UsbAddedMessage);

        /// <summary>
        /// Kept as a string, unlike the UsbDevice object in TestUsbConnectionMessage, so only text
        /// identifies the device.
        /// </summary>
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
            sb.Append(ObjectSerializer.SerializeObject<UsbAddedMessage>(this));
            return sb.ToString();
        }
        public override string ToString()
        {
            // A device string "X" gives "UsbAddedMessage: Device=X".
            return $"{nameof(UsbAddedMessage)}: Device={UsbDevice}";
        }
    }
}
