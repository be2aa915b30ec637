/*
 * Holds one group-address range for XmlSerializer. A range contains further GroupRange elements
 * and GroupAddress elements as repeated children with no wrapper element, so ranges can nest to
 * any depth.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Pending>")]
    public class GroupRange
    {
        public GroupRange()
        {
            // Both lists start empty, so code that builds a range by hand can add to them without
            // null checks.
            GroupRangeList = new List<GroupRange>();
            GroupAddressesList = new List<GroupAddress>();
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int RangeStart { get; set; }

        [XmlAttribute]
        public int RangeEnd { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlElement(ElementName = "GroupRange", IsNullable = false)]
        public List<GroupRange> GroupRangeList { get; set; }

        [XmlElement(ElementName = "GroupAddress", IsNullable = false)]
        public List<GroupAddress> GroupAddressesList { get; set; }
    }
}
