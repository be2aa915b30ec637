/*
 * Declares the classes that XmlSerializer maps onto ETS master-data and topology XML. Scalar
 * properties become attributes, and object or list properties become child elements. Constructors
 * create some containers up front, so these start empty instead of null when their elements are
 * missing. BuildingPart contains a list of BuildingPart, so a building tree of any depth
 * deserializes recursively through the same class.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    #region Device-Element
    public class ApplicationProgram
    {
        [System.Xml.Serialization.XmlAttribute()]
        public string Id { get; set; }
        [System.Xml.Serialization.XmlAttribute()]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlElement()]
        public Static Static { get; set; }
        /// <summary>
        /// IsNullable lets an element marked xsi:nil come back as null, replacing the instance the
        /// constructor created.
        /// </summary>
        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public ModuleDefs ModuleDefs { get; set; }

        /// <summary>
        /// Pre-creating ModuleDefs means a program read without that element still has a non-null,
        /// empty value.
        /// </summary>
        public ApplicationProgram()
        {
            ModuleDefs = new ModuleDefs();
        }
    }

    public class ApplicationProgramRef
    {
        [System.Xml.Serialization.XmlAttribute()]
        public string RefId { get; set; }
    }

    /// <summary>
    /// Wraps exactly one ApplicationProgram child element rather than a list.
    /// </summary>
    public class ApplicationPrograms
    {
        [System.Xml.Serialization.XmlElement()]
        public ApplicationProgram ApplicationProgram { get; set; }
    }
    #endregion
    #region CommunicationObject
    public class BaseComObject
    {
        [System.Xml.Serialization.XmlAttribute()]
        public string Id { get; set; }
        [System.Xml.Serialization.XmlAttribute()]
        public string Text { get; set; }
        [System.Xml.Serialization.XmlAttribute()]
        public string FunctionText { get; set; }
        /// <summary>
        /// The size is kept as the raw attribute text and is not parsed into a number here.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public string ObjectSize { get; set; }
    }
    #endregion
    #region Topology
    public class Area
    {

        [System.Xml.Serialization.XmlAttribute()]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Address { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string CompletionStatus { get; set; }

        /// <summary>
        /// Every repeated Line child element is gathered into this list. IsNullable = false means
        /// null entries are left out when writing, not emitted as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Line", IsNullable = false)]
        public System.Collections.Generic.List<Line> LineList { get; set; }

        public Area()
        {
            LineList = new System.Collections.Generic.List<Line>();
        }

    }

    public class BuildingPart
    {
        [System.Xml.Serialization.XmlAttribute()]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Comment { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Number { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string CompletionStatus { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public string DefaultLine { get; set; }

        /// <summary>
        /// Only the child building-part list is created here. The function and device-reference
        /// lists are not initialized by this constructor.
        /// </summary>
        public BuildingPart()
        {
            BuildingPartsList = new System.Collections.Generic.List<BuildingPart>();
        }

        /// <summary>
        /// Each nested BuildingPart element is read with this same class, so sub-parts can have
        /// their own sub-parts.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "BuildingPart")]
        public System.Collections.Generic.List<BuildingPart> BuildingPartsList { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "Function")]
        public System.Collections.Generic.List<Function> FunctionsList { get; set; }

        [System.Xml.Serialization.XmlElement(ElementName = "DeviceInstanceRef")]
        public System.Collections.Generic.List<DeviceInstanceRef> DeviceInstanceRefsList { get; set; }
    }
    #endregion
}
