/*
 * Request message with no data that inherits the base encoding, so it is sent as
 * "<||>GetKnxConnectionStateMessage".
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class GetKnxConnectionStateMessage : BaseMessage
    {
        public static string name = nameof(GetKnxConnectionStateMessage);

        public override string GetName()
        {
            return name;
        }
    }
}
