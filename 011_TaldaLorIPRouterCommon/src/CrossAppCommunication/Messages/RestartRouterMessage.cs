/*
 * Command message with no data; encoding and ToString both come from BaseMessage, so both yield
 * the name.
 */
namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class RestartRouterMessage : BaseMessage
    {
        public static string name = nameof(RestartRouterMessage);

        public override string GetName()
        {
            return name;
        }
    }
}
