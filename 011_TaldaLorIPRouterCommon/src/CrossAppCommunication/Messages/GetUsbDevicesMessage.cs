/*
 * Request message with no data; MessageParser rebuilds it with a plain constructor from the name
 * alone.
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class GetUsbDevicesMessage : BaseMessage
    {
        public static string name = nameof(GetUsbDevicesMessage);

        public override string GetName()
        {
            return name;
        }
    }
}
