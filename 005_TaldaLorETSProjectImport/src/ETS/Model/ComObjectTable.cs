/*
 * Represents a table of communication objects. CodeSegment is a string attribute, and each
 * <ComObject> child element becomes one entry of ComObjectList, with no wrapper element. The
 * constructor starts the list empty, so it is non-null before and after deserialising unless the
 * setter is given null.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class ComObjectTable {
        private List<ComObject> comObjectList;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String codeSegment;

        public ComObjectTable() {
            this.comObjectList = new List<ComObject>();
        }

        [XmlAttribute]
        public System.String CodeSegment {
            get {
                return codeSegment;
            }
            set {
                codeSegment = value;
            }
        }

        [XmlElement(ElementName = "ComObject", IsNullable = false)]
        public List<ComObject> ComObjectList {
            get {
                return this.comObjectList;
            }
            set {
                comObjectList = value;
            }
        }
    }
}
