/*
 * Pairs a parameter reference id with its value, both read as XML attributes of a
 * ParameterInstanceRef element and kept as raw strings with no parsing or validation here.
 */
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class ParameterInstanceRef
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string refIdField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string valueField;

        [XmlAttribute]
        public string RefId
        {
            get { return this.refIdField; }
            set { this.refIdField = value; }
        }

        [XmlAttribute]
        public string Value
        {
            get { return this.valueField; }
            set { this.valueField = value; }
        }
    }
}
