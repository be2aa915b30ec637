using System.Collections.Generic;
using System.Xml.Serialization;
using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    using System.Diagnostics;

    /// <summary>
    /// Lookup tables for one manufacturer's data, passed unchanged through the group range
    /// conversion.
    /// </summary>
    internal class InternalManufacturerData
    {
        /// <summary>
        /// Backing fields are hidden from the debugger so that each table is shown only once,
        /// through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, string> _languages;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, ComObject> _comObjects;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, ComObjectRef> _comObjectRefs;

        /// <summary>
        /// Nested lookup: the outer key selects an inner table of ComObjectRef entries keyed by
        /// string.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, Dictionary<string, ComObjectRef>> _apOnComObjectRefs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, TranslationElement> _dictApGs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, ModuleDef> _moduleDefs;

        internal Dictionary<string, string> Languages
        {
            get { return _languages; }
            set { _languages = value; }
        }

        internal Dictionary<string, ComObject> ComObjects
        {
            get { return _comObjects; }
            set { _comObjects = value; }
        }

        internal Dictionary<string, ComObjectRef> ComObjectRefs
        {
            get { return _comObjectRefs; }
            set { _comObjectRefs = value; }
        }

        internal Dictionary<string, Dictionary<string, ComObjectRef>> ApOnComObjectRefs
        {
            get { return _apOnComObjectRefs; }
            set { _apOnComObjectRefs = value; }
        }

        internal Dictionary<string, TranslationElement> DictionaryApGs
        {
            get { return _dictApGs; }
            set { _dictApGs = value; }
        }

        internal Dictionary<string, ModuleDef> ModuleDefs
        {
            get { return _moduleDefs; }
            set { _moduleDefs = value; }
        }
    }
}
