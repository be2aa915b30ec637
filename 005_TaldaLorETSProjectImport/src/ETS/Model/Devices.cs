/*
 * XmlSerializer model for device, function and group-address data read from an ETS project. Each
 * class maps one XML element: properties marked XmlAttribute read same-named attributes, and
 * XmlElement or XmlArray properties read nested elements into child objects or lists. A
 * DeviceInstance holds its module instances and group object tree. A Function links to group
 * addresses through GroupAddressRef entries. The tree nodes nest recursively.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

// ReSharper disable InconsistentNaming

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class DeviceInstance
    {
        /// <summary>
        /// With no explicit name, each XmlAttribute reads the attribute spelled exactly like the
        /// property, so renaming a property changes which attribute it reads.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Comment { get; set; }

        [XmlAttribute]
        public string Address { get; set; }

        [XmlAttribute]
        public string ProductRefId { get; set; }

        [XmlAttribute]
        public string Hardware2ProgramRefId { get; set; }

        [XmlElement]
        public ComObjectInstanceRefs ComObjectInstanceRefs { get; set; }

        /// <summary>
        /// Starts as an empty container, so code reading a device without a ModuleInstances element
        /// gets an empty list instead of null. The other element properties stay null when their
        /// element is absent.
        /// </summary>
        [XmlElement]
        public ModuleInstances ModuleInstances { get; set; } = new ModuleInstances();
        
        [XmlElement]
        public ParameterInstanceRefs ParameterInstanceRefs { get; set; }

        [XmlElement]
        public GroupObjectTree GroupObjectTree { get; set; }
    }

    public class ModuleInstances
    {
        /// <summary>
        /// XmlElement on a list reads each ModuleInstance child directly inside ModuleInstances,
        /// with no extra wrapper element.
        /// </summary>
        [XmlElement(ElementName = "ModuleInstance")]
        public List<ModuleInstance> ModuleInstance { get; set; } = new List<ModuleInstance>();
    }

    public class ModuleInstance
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string RefId { get; set; }
    }

    public class DeviceInstanceRef
    {
        [XmlAttribute]
        public string RefId { get; set; }
    }

    public class Function
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlAttribute]
        public string Number { get; set; }

        [XmlAttribute]
        public string Comment { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string CompletionStatus { get; set; }

        /// <summary>
        /// The XML attribute must be spelled DefaulGroupRange to be read.
        /// </summary>
        [XmlAttribute]
        public string DefaulGroupRange { get; set; }

        /// <summary>
        /// Repeated GroupAddressRef elements sit directly under the Function element. The list
        /// stays empty when there are none.
        /// </summary>
        [XmlElement(ElementName = "GroupAddressRef")]
        public List<GroupAddressRef> GroupAddressRefsList { get; set; } = new List<GroupAddressRef>();
    }

    public class GroupAddress
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Address { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string DatapointType { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Comment { get; set; }

        /// <summary>
        /// Without attributes, XmlSerializer maps FullAddress and Length to child elements of the
        /// same name, not to attributes.
        /// </summary>
        public string FullAddress { get; set; }

        public string Length { get; set; }
    }

    public class GroupAddresses
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement]
        public GroupRanges GroupRanges { get; set; }
    }

    public class GroupAddressRef
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string RefId { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Role { get; set; }
    }

    public class GroupObjectTree
    {
        /// <summary>
        /// Expects a Nodes wrapper element containing Node items. The list is null when Nodes is
        /// missing.
        /// </summary>
        [XmlArray("Nodes")]
        [XmlArrayItem("Node")]
        public List<GroupObjectTreeNode> Nodes { get; set; }
    }

    public class GroupObjectTreeNode
    {
        [XmlAttribute("Type")]
        public string Type { get; set; }

        [XmlAttribute("RefId")]
        public string RefId { get; set; }

        [XmlAttribute("Text")]
        public string Text { get; set; }

        /// <summary>
        /// Kept as one unsplit attribute string.
        /// </summary>
        [XmlAttribute("GroupObjectInstances")]
        public string GroupObjectInstances { get; set; }

        /// <summary>
        /// Nesting repeats the same Nodes/Node layout at each level, so the tree can be any depth.
        /// </summary>
        [XmlArray("Nodes")]
        [XmlArrayItem("Node")]
        public List<GroupObjectTreeNode> Nodes { get; set; }
    }
}
