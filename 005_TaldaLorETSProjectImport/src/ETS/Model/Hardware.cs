/*
 * Maps a hardware entry, with its products and hardware-to-program links, for XmlSerializer.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Pending>")]
    public class Hardware
    {
        public Hardware()
        {
            // Both lists begin empty rather than null on a new instance.
            ProductsList = new List<Product>();
            Hardware2ProgramList = new List<Hardware2Program>();
        }

        [XmlAttribute] public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// XmlArray puts the items inside a Products wrapper element, unlike the flat repeated
        /// children that GroupRange uses.
        /// </summary>
        [XmlArray(ElementName = "Products", IsNullable = false)]
        public List<Product> ProductsList { get; set; }

        [XmlArray(ElementName = "Hardware2Programs", IsNullable = false)]
        public List<Hardware2Program> Hardware2ProgramList { get; set; }
    }
}
