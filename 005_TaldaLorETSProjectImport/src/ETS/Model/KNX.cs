/*
 * Root model holding manufacturer data, the project and master data.
 */
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class KNX
    {
        /// <summary>
        /// All three sections exist on a new instance. With IsNullable false, a section set to null
        /// is left out rather than written as nil.
        /// </summary>
        public KNX()
        {
            ManufacturerData = new ManufacturerData();
            Project = new Project();
            MasterData = new MasterData();
        }

        [XmlElement(IsNullable = false)] public ManufacturerData ManufacturerData { get; set; }

        [XmlElement(IsNullable = false)] public Project Project { get; set; }

        [XmlElement(IsNullable = false)] public MasterData MasterData { get; set; }
    }
}
