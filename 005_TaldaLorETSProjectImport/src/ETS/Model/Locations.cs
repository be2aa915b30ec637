/*
 * Holds the Space entries of a Locations element, read from repeated Space children; the list
 * starts empty, so it is not null unless a null is assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Locations
    {
        private List<Space> spaceListField;

        public Locations()
        {
            this.spaceListField = new List<Space>();
        }

        [XmlElement(ElementName = "Space", IsNullable = false)]
        public List<Space> SpaceList
        {
            get { return this.spaceListField; }
            set { this.spaceListField = value; }
        }
    }
}
