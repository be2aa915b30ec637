/*
 * Carries one UsbDevice object, serialized after the name, which MessageParser rebuilds by
 * deserializing the payload.
 */
using TaldaLor.IP.Router.Common.Model;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class TestUsbConnectionMessage : BaseMessage
    {
        public static string name = nameof(TestUsbConnectionMessage);

        public override string GetName()
        {
            return name;
        }

        /// <summary>
        /// Unlike UsbAddedMessage and UsbRemovedMessage, the device here is a UsbDevice object, not
        /// a string.
        /// </summary>
        UsbDevice _usbDevice;

        public UsbDevice UsbDevice
        {
            get { return _usbDevice; }
            set { _usbDevice = value; }
        }

        public override string EncodeMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(startMessageIndicatior);
            sb.Append(messageSeperator);
            sb.Append(GetName());
            sb.Append(messageSeperator);
            sb.Append(ObjectSerializer.SerializeObject<TestUsbConnectionMessage>(this));
            return sb.ToString();
        }

        public override string ToString()
        {
            // Relies on UsbDevice.ToString for the device text; a null device leaves an empty
            // value after the colon.
            return $"{nameof(TestUsbConnectionMessage)}: {UsbDevice}";
        }
    }
}
