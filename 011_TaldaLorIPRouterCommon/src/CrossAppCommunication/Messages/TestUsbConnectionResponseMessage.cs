/*
 * Returns a UsbDevice together with a UsbOpenConnectionStatus, both sent in a serialized payload
 * after the name and restored by MessageParser through deserialization.
 */
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Connection;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class TestUsbConnectionResponseMessage : BaseMessage
    {
        public static string name = nameof(TestUsbConnectionResponseMessage);

        public override string GetName()
        {
            return name;
        }
        UsbDevice _usbDevice;

        public UsbDevice UsbDevice
        {
            get { return _usbDevice; }
            set { _usbDevice = value; }
        }
        /// <summary>
        /// The status type comes from TaldaLor.IP.Router.Connection, so both applications need that
        /// type to serialize and deserialize this message.
        /// </summary>
        UsbOpenConnectionStatus _usbOpenConnectionStatus;

        public UsbOpenConnectionStatus UsbOpenConnectionStatus
        {
            get { return _usbOpenConnectionStatus; }
            set { _usbOpenConnectionStatus = value; }
        }

        public override string EncodeMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(startMessageIndicatior);
            sb.Append(messageSeperator);
            sb.Append(GetName());
            sb.Append(messageSeperator);
            sb.Append(ObjectSerializer.SerializeObject<TestUsbConnectionResponseMessage>(this));
            return sb.ToString();
        }

        public override string ToString()
        {
            // Prints as "TestUsbConnectionResponseMessage: <device>, <status>", with each part
            // taken from its own ToString and a null part printed as empty.
            return $"{nameof(TestUsbConnectionResponseMessage)}: {UsbDevice}, {UsbOpenConnectionStatus}";
        }
    }
}
