/*
 * Converts a value of type T to and from an indented XML string without an XML declaration, using
 * XmlSerializer. Neither direction throws when conversion fails. Instead a warning is logged, and
 * the caller gets default(T) back, or the text that is in the builder at that point, which may be
 * empty or incomplete.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TaldaLor.IP.Router.Common.Persistance
{
    public class ObjectSerializer<T>
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<ObjectSerializer<T>>();
        public static T DeserializeObject(string configuration)
        {
            // Null or empty input skips parsing and returns default(T), which is null for
            // reference types.
            if (!string.IsNullOrEmpty(configuration))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));

                using (StringReader textReader = new StringReader(configuration))
                {
                    try
                    {
                        // DTDs are prohibited and no resolver is set, so no external entity or
                        // document is loaded; a document that contains a DTD fails and ends up in
                        // the catch.
                        XmlReaderSettings xmlReaderSettings =
                            new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};
                        using (XmlReader xmlReader = XmlReader.Create(textReader, xmlReaderSettings))
                        {
                            return (T)xs.Deserialize(xmlReader);
                        }
                    }
                    catch
                    {
                        // The warning logs the type name and the whole input text, and the method
                        // then falls through to default(T).
                        Logger.Warn("The {0} {1} could not be deserialized.", typeof(T).ToString(), configuration);
                    }
                }
            }
            return default(T);
        }

        public static string SerializeObject(T rowValue)
        {
            // A null value returns an empty string rather than an XML fragment.
            if (rowValue != null)
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));

                //The configuration could be saved (Xml Serializer on object type)
                StringBuilder stringBuilder = new StringBuilder();
                XmlWriterSettings xmlWriterSettings =
                    new XmlWriterSettings {Indent = true, OmitXmlDeclaration = true}; //No xml identifier

                using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings))
                {
                    try
                    {
                        xs.Serialize(xmlWriter, rowValue);
                    }
                    catch
                    {
                        Logger.Warn("The configuration {0} could not be serialized.", rowValue);
                    }
                }

                // Read after the using block, so the writer has been disposed and its buffered
                // output flushed into the builder.
                return stringBuilder.ToString();
            }

            return "";
        }
    }
}
