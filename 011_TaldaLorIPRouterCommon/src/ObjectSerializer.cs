using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.IP.Router.Common
{
    /// <summary>
    /// Two serializer pairs: XmlSerializer methods that swallow errors, and DataContract methods
    /// that log and rethrow.
    /// </summary>
    public static class ObjectSerializer
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger(typeof(ObjectSerializer));

        /// <summary>
        /// Deserializes the specified string in c# object.
        /// </summary>
        /// <typeparam name="T">generic parameter T stands for a object type</typeparam>
        /// <param name="input">The input.</param>
        /// <returns>A instance of a C# object type. If something does not working correctly, then returns the default value of the given type</returns>
        public static T DeserializeObject<T>(string input)
        {
            T t;

            // Null or empty input skips the serializer and yields default(T).
            if (!string.IsNullOrEmpty(input))
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));

                using (StringReader sr = new StringReader(input))
                {
                    try
                    {
                        t = (T)ser.Deserialize(sr);
                        return t;
                    }
                    catch
                    {
                        Logger.Warn("Unable to Deserialize to {0}\n{1}", typeof(T).ToString(), input);
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Serializes the specified object into XML-String.
        /// </summary>
        /// <typeparam name="T">generic parameter T stands for a object type</typeparam>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static string SerializeObject<T>(T o)
        {
            // Null input returns an empty string rather than XML.
            if (o != null)
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                StringBuilder sb = new StringBuilder();

                // Includes the XML declaration and writes the output on one line.
                var settings = new XmlWriterSettings { Indent = false, OmitXmlDeclaration = false };

                using (var writer = XmlWriter.Create(sb, settings))
                {
                    try
                    {
                        ser.Serialize(writer, o);
                    }
                    catch (Exception e)
                    {
                        Logger.Warn("Could not Serialize Object of Type '{0}'", o);
                    }
                }

                // Read after the using block, once the writer has been disposed and its buffered
                // output flushed into sb.
                return sb.ToString();
            }

            return "";
        }

        /// <summary>Deserializes the specified object from an XML-String.</summary>
        public static T Deserialize<T>(string input)
        {
            try
            {
                var ser = new DataContractSerializer(typeof(T));
                using (var sr = new StringReader(input))
                {
                    using (var reader = new XmlTextReader(sr))
                    {
                        // Stops the reader from resolving external DTDs or entities referenced in
                        // the input.
                        reader.XmlResolver = null;
                        return (T)ser.ReadObject(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Serialisierung via DataContract fehlgeschlagen.", ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes the specified object into an XML-String.
        /// </summary>
        public static string Serialize<T>(this T value)
        {
            try
            {
                // Uses the runtime type, not T, so a derived instance serializes as itself; a null
                // value throws here and is rethrown.
                var xmlserializer = new DataContractSerializer(value.GetType());
                using (var stringWriter = new StringWriter())
                {
                    using (var writer = new XmlTextWriter(stringWriter))
                    {
                        xmlserializer.WriteObject(writer, value);
                        return stringWriter.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Serialisierung via DataContract fehlgeschlagen.", ex);
                throw;
            }
        }
    }
}
