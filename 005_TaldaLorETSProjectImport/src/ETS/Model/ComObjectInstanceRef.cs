/*
 * Describes one reference to a communication object as XmlSerializer reads it. The scalar values
 * are string attributes and Connectors comes from child elements. Because every value is a string,
 * the flags, links and datapoint type arrive unparsed, and a missing attribute leaves null. Unlike
 * ComObject, this class has no base class and adds Links, Text and ChannelId. It does not itself
 * resolve RefId to any other object.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class ComObjectInstanceRef {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String refId;

        /// <summary>
        /// No constructor creates this array, so a newly constructed instance holds null here and
        /// readers should check before iterating.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Connector[] connectors;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String readFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String writeFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String communicationFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String transmitFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String updateFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String readOnInitFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String datapointType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String links;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String text;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String channelId;

        [XmlAttribute]
        public System.String RefId {
            get {
                return refId;
            }
            set {
                refId = value;
            }
        }

        /// <summary>
        /// The array is flattened: each &lt;Connectors&gt; child element directly under this
        /// element becomes one Connector entry, with no extra wrapper. Two such elements give an
        /// array of length two.
        /// </summary>
        [XmlElement(ElementName = "Connectors")]
        public Connector[] Connectors {
            get {
                return connectors;
            }
            set {
                connectors = value;
            }
        }

        /// <summary>
        /// Like the other flags here, this holds the attribute text unchanged, with no parsing to a
        /// boolean.
        /// </summary>
        [XmlAttribute]
        public System.String ReadFlag {
            get {
                return readFlag;
            }
            set {
                readFlag = value;
            }
        }

        [XmlAttribute]
        public System.String WriteFlag {
            get {
                return writeFlag;
            }
            set {
                writeFlag = value;
            }
        }

        [XmlAttribute]
        public System.String CommunicationFlag {
            get {
                return communicationFlag;
            }
            set {
                communicationFlag = value;
            }
        }

        [XmlAttribute]
        public System.String TransmitFlag {
            get {
                return transmitFlag;
            }
            set {
                transmitFlag = value;
            }
        }

        [XmlAttribute]
        public System.String UpdateFlag {
            get {
                return updateFlag;
            }
            set {
                updateFlag = value;
            }
        }

        [XmlAttribute]
        public System.String ReadOnInitFlag {
            get {
                return readOnInitFlag;
            }
            set {
                readOnInitFlag = value;
            }
        }

        [XmlAttribute]
        public System.String DatapointType {
            get {
                return datapointType;
            }
            set {
                datapointType = value;
            }
        }

        /// <summary>
        /// Stored as one raw string; if it lists several items, splitting them is left to the
        /// caller.
        /// </summary>
        [XmlAttribute]
        public System.String Links {
            get {
                return links;
            }
            set {
                links = value;
            }
        }

        [XmlAttribute]
        public System.String Text {
            get {
                return text;
            }
            set {
                text = value;
            }
        }

        /// <summary>
        /// Only the identifier text is stored; this class holds no reference to any channel object.
        /// </summary>
        [XmlAttribute]
        public System.String ChannelId {
            get {
                return channelId;
            }
            set {
                channelId = value;
            }
        }
    }
}
