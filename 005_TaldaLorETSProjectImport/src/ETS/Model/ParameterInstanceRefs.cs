/*
 * Holds the ParameterInstanceRef children of its element as an array; nothing initializes it, so
 * the property is null until deserialization or a caller assigns it.
 */
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class ParameterInstanceRefs
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ParameterInstanceRef[] parameterInstanceRefField;

        [XmlElement(ElementName = "ParameterInstanceRef")]
        public ParameterInstanceRef[] ParameterInstanceRefList
        {
            get { return this.parameterInstanceRefField; }
            set { this.parameterInstanceRefField = value; }
        }
    }
}
