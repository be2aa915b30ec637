/*
 * Extends DatapointBase with a SizeInBit string attribute and a list of subtypes. XmlArray wraps
 * the subtypes in a <DatapointSubtypes> element whose items default to <DatapointSubtype>
 * elements. The constructor keeps the list non-null, and IsNullable = false omits the wrapper when
 * the list is null on writing.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class DatapointType : DatapointBase {
        private List<DatapointSubtype> datapointSubtypes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String sizeInBit;

        public DatapointType() {
            this.datapointSubtypes = new List<DatapointSubtype>();
        }

        [XmlAttribute]
        public System.String SizeInBit {
            get {
                return sizeInBit;
            }
            set {
                sizeInBit = value;
            }
        }

        [XmlArray(IsNullable = false)]
        public List<DatapointSubtype> DatapointSubtypes {
            get {
                return this.datapointSubtypes;
            }
            set {
                datapointSubtypes = value;
            }
        }
    }
}
