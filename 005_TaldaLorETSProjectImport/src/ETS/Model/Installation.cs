/*
 * Maps one installation: Name and DefaultLine become attributes, and topology, group addresses,
 * buildings and locations become child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Installation
    {
        public Installation()
        {
            // Every member gets a non-null default, so a new Installation serializes with
            // empty-string attributes and empty Topology and GroupAddresses elements.
            Name = string.Empty;
            DefaultLine = string.Empty;
            GroupAddresses = new GroupAddresses();
            Buildings = new List<BuildingPart>();
            LocationsList = new List<Locations>();
            Topology = new Topology();
        }

        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute] 
        public string DefaultLine { get; set; }

        [XmlElement] public Topology Topology { get; set; }
        [XmlElement] public GroupAddresses GroupAddresses { get; set; }


        /// <summary>
        /// Each BuildingPart is written as its own repeated Buildings element, with no wrapper.
        /// </summary>
        [XmlElement(ElementName = "Buildings")] public List<BuildingPart> Buildings { get; set; }

        [XmlElement(ElementName = "Locations")]
        public List<Locations> LocationsList { get; set; }
    }
}
