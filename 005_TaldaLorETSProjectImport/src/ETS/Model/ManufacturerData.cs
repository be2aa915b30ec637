/*
 * Collects the Manufacturer elements that repeat directly under the parent element, in document
 * order, into a list created empty by the constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class ManufacturerData
    {
        private List<Manufacturer> manufacturerListField;

        public ManufacturerData()
        {
            this.manufacturerListField = new List<Manufacturer>();
        }

        [XmlElement(ElementName = "Manufacturer", IsNullable = false)]
        public List<Manufacturer> Manufacturers
        {
            get { return this.manufacturerListField; }
            set { this.manufacturerListField = value; }
        }
    }
}
