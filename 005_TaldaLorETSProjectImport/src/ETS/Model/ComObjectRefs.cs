/*
 * Collects ComObjectRef entries read from repeated <ComObjectRef> child elements. The constructor
 * creates an empty list, so the property is non-null even when no children occur. IsNullable =
 * false leaves null entries out when writing.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class ComObjectRefs {
        private List<ComObjectRef> comObjectsRefList;

        public ComObjectRefs() {
            this.comObjectsRefList = new List<ComObjectRef>();
        }

        [XmlElement(ElementName = "ComObjectRef", IsNullable = false)]
        public List<ComObjectRef> ComObjectsRefList {
            get {
                return this.comObjectsRefList;
            }
            set {
                comObjectsRefList = value;
            }
        }
    }
}
