/*
 * Maps a product element's Id and Text attributes to strings; the backing fields are hidden from
 * the debugger so only the two properties show when inspecting an instance.
 */
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Product
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string idField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string textField;

        [XmlAttribute]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [XmlAttribute]
        public string Text
        {
            get { return this.textField; }
            set { this.textField = value; }
        }
    }
}
