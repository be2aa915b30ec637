/*
 * Carries two strings, MessageString and StackTrace, in a serialized payload after the name, and
 * MessageParser restores them through deserialization.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public class UnhandledExceptionMessage : BaseMessage
    {
        public static string name = nameof(UnhandledExceptionMessage);

        string _message;
        /// <summary>
        /// MessageString and StackTrace are plain settable strings, and nothing in this class fills
        /// them from an Exception, so the sender must copy them in.
        /// </summary>
        public string MessageString
        {
            get { return _message; }
            set { _message = value; }
        }

        string _stackTrace;
        public string StackTrace
        {
            get { return _stackTrace; }
            set { _stackTrace = value; }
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
            sb.Append(ObjectSerializer.SerializeObject<UnhandledExceptionMessage>(this));
            return sb.ToString();
        }

        public override string ToString()
        {
            // Both values are printed as they are, so a multi-line stack trace makes this string
            // span several lines.
            return $"{nameof(UnhandledExceptionMessage)}: Message={MessageString}, StackTrace={StackTrace}";
        }
    }
}
