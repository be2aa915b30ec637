/*
 * Wraps the ComObjectInstanceRef entries read from repeated <ComObjectInstanceRef> child elements.
 * No constructor creates the array, so it is null on a new instance.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class ComObjectInstanceRefs {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ComObjectInstanceRef[] comObjectInstanceRefList;

        [XmlElement(ElementName = "ComObjectInstanceRef")]
        public ComObjectInstanceRef[] ComObjectInstanceRefList {
            get {
                return comObjectInstanceRefList;
            }
            set {
                comObjectInstanceRefList = value;
            }
        }
    }
}
