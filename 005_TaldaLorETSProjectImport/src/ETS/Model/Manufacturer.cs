/*
 * Maps one manufacturer's section of the data: its RefId attribute, optional ApplicationPrograms
 * and Languages child elements, and a hardware list. Only the hardware list is created up front;
 * the other two members stay null when the XML lacks those elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Manufacturer
    {
        private List<Hardware> hardwareListField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string refIdField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ApplicationPrograms applicationProgramsField2;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Languages languagesField;

        public Manufacturer()
        {
            this.hardwareListField = new List<Hardware>();
        }

        [XmlAttribute]
        public string RefId
        {
            get { return this.refIdField; }
            set { this.refIdField = value; }
        }

        [XmlElement]
        public ApplicationPrograms ApplicationPrograms
        {
            get { return this.applicationProgramsField2; }
            set { this.applicationProgramsField2 = value; }
        }

        [XmlElement]
        public Languages Languages
        {
            get { return this.languagesField; }
            set { this.languagesField = value; }
        }

        /// <summary>
        /// XmlArray makes Hardware a wrapper element whose children are the individual items,
        /// unlike the XmlElement lists elsewhere that repeat items without a wrapper.
        /// </summary>
        [XmlArray(ElementName = "Hardware", IsNullable = false)]
        public List<Hardware> HardwareList
        {
            get { return this.hardwareListField; }
            set { this.hardwareListField = value; }
        }
    }
}
