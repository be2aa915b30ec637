/*
 * One entry of Hardware.Hardware2ProgramList, with an Id attribute and a single
 * ApplicationProgramRef child element.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Pending>")]
    public class Hardware2Program
    {
        [XmlAttribute] public string Id { get; set; }

        [XmlElement] public ApplicationProgramRef ApplicationProgramRef { get; set; }
    }
}
