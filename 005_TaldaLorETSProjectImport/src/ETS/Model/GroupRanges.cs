/*
 * Named container whose GroupRange children map to an array, which is null on a new instance.
 */
namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    using System.Xml.Serialization;

    public class GroupRanges
    {
        [XmlAttribute] public string Name { get; set; }

        [XmlElement(ElementName = "GroupRange")] public GroupRange[] GroupRangeList { get; set; }
    }
}
