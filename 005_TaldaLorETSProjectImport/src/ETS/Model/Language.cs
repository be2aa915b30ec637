/*
 * Maps one language entry: an Identifier attribute and one TranslationUnit child element.
 */
namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    using System.Xml.Serialization;

    public class Language
    {
        [XmlAttribute]
        public string Identifier { get; set; }

        [XmlElement]
        public TranslationUnit TranslationUnit { get; set; }
    }
}
