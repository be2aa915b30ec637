using System.IO;
using System.Text;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication
{
    /// <summary>
    /// Frames each string as a two-byte big-endian length followed by that many UTF-8 bytes, so one
    /// frame carries at most 65535 bytes.
    /// </summary>
    public static class PipeCommunicationProtocol
    {
        static UTF8Encoding encoding = new UTF8Encoding();

        /// <summary>
        /// Read a string from a stream
        /// </summary>
        /// <param name="stream">Stream to read from</param>
        /// <returns>String , read from the stream</returns>
        public static string ReadString(Stream stream)
        {
            byte[] inBuffer;
            int len;

            // read length
            len = stream.ReadByte() * 256; //upper byte of the length
            int lower = stream.ReadByte(); //lower byte of the length
            if (len < 0 || lower < 0)
            {
                throw new EndOfStreamException();
            }
            len += lower;
            inBuffer = new byte[len];
            // Read may return fewer bytes than requested, so reading repeats until the whole
            // frame has arrived.
            int offset = 0;
            while (offset < len)
            {
                int read = stream.Read(inBuffer, offset, len - offset);
                if (read == 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }

            return encoding.GetString(inBuffer);
        }

        /// <summary>
        /// Write a string to a stream
        /// </summary>
        /// <param name="outString">String to write to the stream</param>
        /// <param name="stream">Stream to write to</param>
        public static void WriteString(string outString, Stream stream)
        {
            int len;

            byte[] outBuffer = encoding.GetBytes(outString);

            len = outBuffer.Length;
            // Clamping keeps the length within the two header bytes; longer text is cut at 65535
            // bytes, which can split a multi-byte UTF-8 character.
            if (len > ushort.MaxValue)
            {
                len = ushort.MaxValue;
            }

            // Example: 300 bytes are written as 1 and 44, high byte first, matching the order
            // ReadString expects.
            stream.WriteByte((byte)(len / 256)); //write the upper byte of the length
            stream.WriteByte((byte)(len & 255)); //write the lower byte of the length
            stream.Write(outBuffer, 0, len);
            // Flushing after every frame pushes the message through the pipe at once instead of
            // leaving it in a buffer.
            stream.Flush();
        }
    }
}
