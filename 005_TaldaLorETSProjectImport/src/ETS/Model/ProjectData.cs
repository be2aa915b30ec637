/*
 * Carries a project's Id and Name as plain strings; unlike the other model types it has no XML
 * attributes, and the debugger shows only the properties, not their fields.
 */
namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class ProjectData
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string idField;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string nameField;

        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }
    }
}
