/*
 * Models a reference to a communication object, read by XmlSerializer from attributes named like
 * its properties. It also carries whatever public members BaseComObject adds. All values stay
 * strings, so the flags, datapoint type and referenced ids are neither parsed nor checked, and an
 * absent attribute is null. RefId and TextParameterRefId are only identifier text; nothing here
 * looks up the objects they name.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class ComObjectRef : BaseComObject {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String refId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String datapointType;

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
        private System.String textParameterRefId;

        /// <summary>
        /// Identifier text of the referenced object, stored as a plain string with no validation.
        /// </summary>
        [XmlAttribute]
        public System.String RefId {
            get {
                return refId;
            }
            set {
                refId = value;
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
        /// Each flag keeps the attribute text exactly as given. Case and spelling variants are not
        /// normalised, so comparisons must allow for them.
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

        /// <summary>
        /// Only the id text is kept; no lookup of the named parameter takes place in this class.
        /// </summary>
        [XmlAttribute]
        public System.String TextParameterRefId {
            get {
                return textParameterRefId;
            }
            set {
                textParameterRefId = value;
            }
        }
    }
}
