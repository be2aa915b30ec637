/*
 * Holds one communication object read by XmlSerializer. Every public property carries
 * [XmlAttribute] with no explicit name, so it binds to an attribute spelled exactly like the
 * property, and the value is kept as raw text. Nothing is parsed, checked or defaulted here. An
 * attribute missing from the input leaves its property null, and a malformed number or flag stays
 * a string for later code to interpret. The private fields are hidden from the debugger, so only
 * the properties show when inspecting an instance.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    /// <summary>
    /// Derives from BaseComObject, so XmlSerializer also handles the public read/write members that
    /// base exposes, next to the attributes below.
    /// </summary>
    public class ComObject : BaseComObject {
        /// <summary>
        /// XmlSerializer works only through the public properties. Renaming a field leaves the XML
        /// unchanged, but renaming a property changes the attribute name it binds to.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String number;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String functionText;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String objectSize;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String priority;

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

        [XmlAttribute]
        public System.String Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        [XmlAttribute]
        public System.String Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        /// <summary>
        /// Kept as a string, so ordering by it is textual unless callers convert it: "10" sorts
        /// before "9".
        /// </summary>
        [XmlAttribute]
        public System.String Number {
            get {
                return number;
            }
            set {
                number = value;
            }
        }

        [XmlAttribute]
        public System.String FunctionText {
            get {
                return functionText;
            }
            set {
                functionText = value;
            }
        }

        /// <summary>
        /// Kept as the text given; any size interpretation is left to the consumer.
        /// </summary>
        [XmlAttribute]
        public System.String ObjectSize {
            get {
                return objectSize;
            }
            set {
                objectSize = value;
            }
        }

        [XmlAttribute]
        public System.String Priority {
            get {
                return priority;
            }
            set {
                priority = value;
            }
        }

        /// <summary>
        /// This and the following flags accept any text; nothing restricts them to particular
        /// values, and an absent flag is null rather than false.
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
        /// A plain string, not the DatapointType class in this namespace; any link between the two
        /// has to be made by matching text.
        /// </summary>
        [XmlAttribute]
        public System.String DatapointType {
            get {
                return datapointType;
            }
            set {
                datapointType = value;
            }
        }
    }
}
