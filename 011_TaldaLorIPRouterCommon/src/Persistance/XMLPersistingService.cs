/*
 * Writes and reads a value of type T as XML on streams that the caller supplies, and lets
 * XmlSerializer exceptions reach the caller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TaldaLor.IP.Router.Common.Persistance
{
    public class XMLPersistingService : IXMLPersistingService
    {
        public void Persist<T>(T t, StreamWriter streamWriter)
        {
            XmlSerializer xs = new XmlSerializer(typeof (T));
            xs.Serialize(streamWriter, t);
        }
        public T Load<T>(StreamReader streamReader)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            // CloseInput is false, so disposing the XmlReader leaves the caller's StreamReader
            // open; DTDs are prohibited and no resolver is set.
            XmlReaderSettings xmlReaderSettings =
                new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = false};
            using (XmlReader xmlReader = XmlReader.Create(streamReader, xmlReaderSettings))
            {
                return (T) xs.Deserialize(xmlReader);
            }
        }
    }
}
