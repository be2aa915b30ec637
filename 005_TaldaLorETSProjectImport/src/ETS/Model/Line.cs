/*
 * Maps a Line element of the project XML: its identifying and descriptive attributes, plus device
 * instances held either directly under the line or inside Segment children. The DeviceInstanceList
 * getter hides that difference by returning the segments' devices when any segments exist and the
 * directly held list otherwise, so callers read one flat list either way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Line
    {
        private List<DeviceInstance> deviceInstanceListField;

        /// <summary>
        /// Hiding these backing fields from the debugger leaves only the public properties visible
        /// when inspecting a Line.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string idField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string nameField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string addressField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string descriptionField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string commentField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string mediumTypeRefIdField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Segment> segmentListField;

        /// <summary>
        /// Only the direct device list is created here; SegmentList stays null until set, which the
        /// DeviceInstanceList getter allows for.
        /// </summary>
        public Line()
        {
            this.deviceInstanceListField = new List<DeviceInstance>();
        }

        [XmlAttribute]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        [XmlAttribute]
        public string Address
        {
            get { return this.addressField; }
            set { this.addressField = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }

        [XmlAttribute]
        public string Comment
        {
            get { return this.commentField; }
            set { this.commentField = value; }
        }

        [XmlAttribute]
        public string MediumTypeRefId
        {
            get { return this.mediumTypeRefIdField; }
            set { this.mediumTypeRefIdField = value; }
        }

        [XmlElement(ElementName = "DeviceInstance", IsNullable = false)]
        public List<DeviceInstance> DeviceInstanceList
        {
            get
            {
                // A null or empty segment list means devices are held directly, so the stored list
                // itself is returned.
                if (this.SegmentList == null || this.SegmentList.Count <= 0)
                    return this.deviceInstanceListField;

                // Example: two segments holding 3 and 2 devices give a new 5-item list in segment
                // order; because it is a fresh list, adding to it changes neither the segments nor
                // the stored field.
                return this.SegmentList.SelectMany(x => x.DeviceInstanceList).ToList();
            }
            set { this.deviceInstanceListField = value; }
        }

        [XmlElement(ElementName = "Segment", IsNullable = false)]
        public List<Segment> SegmentList
        {
            get { return this.segmentListField; }
            set { this.segmentListField = value; }
        }
    }
}
