/*
 * Carries a list of UsbDevice objects between applications, framed as
 * "<||>AvailableUsbDevicesMessage|>" followed by the serialized object, which MessageParser turns
 * back into an instance.
 */
using TaldaLor.IP.Router.Common.Model;
using System.Collections.Generic;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class AvailableUsbDevicesMessage : BaseMessage
    {
        public static string name = nameof(AvailableUsbDevicesMessage);

        List<UsbDevice> _availableDevices;

        public List<UsbDevice> AvailableDevices
        {
            get { return _availableDevices; }
            set { _availableDevices = value; }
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
            // The payload goes after a second separator so that the parser's split on "|>" yields
            // it as the third piece.
            sb.Append(ObjectSerializer.SerializeObject<AvailableUsbDevicesMessage>(this));
            return sb.ToString();
        }

        public override string ToString()
        {
            // Each device is rendered with its own ToString and joined with "; ", so two devices
            // give "AvailableUsbDevicesMessage: A; B".
            return $"{nameof(AvailableUsbDevicesMessage)}: {string.Join("; ", AvailableDevices)}";
        }
    }
}
