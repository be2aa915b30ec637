/*
 * Holds the attributes shared by datapoint types and subtypes: Id, Number, Name and Text.
 * XmlSerializer reads each one as a string attribute of the same name. Derived classes inherit
 * these properties, so the same attribute names apply at both levels.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class DatapointBase {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String number;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String text;

        [XmlAttribute]
        public System.String Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        /// <summary>
        /// Stays text, so numeric order needs a conversion first: compared as strings, "10" sorts
        /// before "2".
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
        public System.String Name {
            get {
                return name;
            }
            set {
                name = value;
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
    }
}
