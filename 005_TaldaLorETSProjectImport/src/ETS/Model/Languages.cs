/*
 * Holds the list of Language entries read from XML, where each item is a repeated Language element
 * directly under the parent, with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Languages
    {
        private List<Language> languageListField;

        public Languages()
        {
            this.languageListField = new List<Language>();
        }

        [XmlElement(ElementName = "Language", IsNullable = false)]
        public List<Language> LanguageList
        {
            get { return this.languageListField; }
            set { this.languageListField = value; }
        }
    }
}
