/*
 * Holds the framing shared by every cross-app message: the indicator, then the separator, then the
 * name returned by GetName.
 */
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication.Messages
{
    public abstract class BaseMessage
    {
        /// <summary>
        /// MessageParser splits on these same fields, so both ends must agree on their values.
        /// </summary>
        public static string startMessageIndicatior = "<|";
        public static string messageSeperator = "|>";

        public abstract string GetName();
        /// <summary>
        /// Without a payload this yields "&lt;||&gt;Name", which the parser splits into exactly two
        /// pieces.
        /// </summary>
        public virtual string EncodeMessage()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(startMessageIndicatior);
            sb.Append(messageSeperator);
            sb.Append(GetName());
            return sb.ToString();
        }
        public override string ToString()
        {
            return GetName();
        }
    }
}
