/*
 * Maps a project element: an Id attribute, its installations and its project information. The
 * constructor creates an empty installation list and a blank ProjectInformation, so both are
 * non-null unless a caller assigns null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Project
    {
        private string idField;
        private List<Installation> installationListField;
        private ProjectInformation projectInformationField;

        public Project()
        {
            this.installationListField = new List<Installation>();
            this.projectInformationField = new ProjectInformation();
        }

        [XmlAttribute]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        /// <summary>
        /// With no XML attribute, XmlSerializer treats this list as an array wrapped in an
        /// Installations element.
        /// </summary>
        public List<Installation> Installations
        {
            get { return this.installationListField; }
            set { this.installationListField = value; }
        }

        public ProjectInformation ProjectInformation
        {
            get { return this.projectInformationField; }
            set { this.projectInformationField = value; }
        }
    }
}
