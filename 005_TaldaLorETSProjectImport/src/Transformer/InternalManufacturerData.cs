/*
 * Builds catalog lookup tables from the manufacturer data of a project and exposes them as
 * dictionaries. CreateManufacturerData creates the empty tables, then reads each manufacturer in
 * turn. From each one it maps every Hardware2Program id to its application program, indexes module
 * definitions, collects com objects and their refs from the program's static part and its modules,
 * and stores translation elements by RefId. All manufacturers fill the same dictionaries, so an id
 * repeated across them resolves to a single entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    using System.Diagnostics;

    internal class InternalManufacturerData
    {
        /// <summary>
        /// Hiding the backing fields in the debugger leaves only the properties visible, so each
        /// table is not shown twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, string> _languages;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, ComObject> _comObjects;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, ComObjectRef> _comObjectRefs;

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

        /// <summary>
        /// Application program id of each Hardware2Program id, as the devices name their program.
        /// </summary>
        internal Dictionary<string, string> ApplicationProgramRefs { get; set; }

        /// <summary>
        /// Builds the lookups over all manufacturers: catalog objects and refs by id (modules
        /// included), translations by RefId (the first language
        /// wins) and the program of each Hardware2Program.
        /// </summary>
        internal static InternalManufacturerData CreateManufacturerData(List<Manufacturer> manufacturers, string idDefinition)
        {
            // Languages and ApOnComObjectRefs are not assigned here, so they stay null unless a
            // caller sets them.
            var data = new InternalManufacturerData
            {
                ComObjects = new Dictionary<string, ComObject>(),
                ComObjectRefs = new Dictionary<string, ComObjectRef>(),
                DictionaryApGs = new Dictionary<string, TranslationElement>(),
                ModuleDefs = new Dictionary<string, ModuleDef>(),
                ApplicationProgramRefs = new Dictionary<string, string>()
            };

            foreach (Manufacturer manufacturer in manufacturers)
            {
                foreach (Hardware2Program h2p in manufacturer.HardwareList.SelectMany(h => h.Hardware2ProgramList))
                {
                    // The indexer overwrites, so for a repeated Hardware2Program id the last one
                    // read wins. The value is null when the entry has no ApplicationProgramRef.
                    data.ApplicationProgramRefs[h2p.Id] = h2p.ApplicationProgramRef?.RefId;
                }

                ApplicationProgram program = manufacturer.ApplicationPrograms?.ApplicationProgram;
                if (program != null)
                {
                    // The static tables go first, then one pair per module. Either part is null
                    // when the program has no Static section, and the loop below skips a null
                    // table through its null-conditional calls.
                    var tables = new List<(ComObjectTable, ComObjectRefs)> { (program.Static?.ComObjectTable, program.Static?.ComObjectRefs) };
                    foreach (ModuleDef module in program.ModuleDefs?.ModuleDefsList ?? new List<ModuleDef>())
                    {
                        data.ModuleDefs[module.Id] = module;
                        // Module objects and refs go into the same dictionaries as the static
                        // ones, so ids inside modules resolve through the same lookups.
                        tables.Add((module.Static.ComObjects, module.Static.ComObjectRefs));
                    }
                    foreach (var (comObjects, comObjectRefs) in tables)
                    {
                        // Assignment by indexer means a later table or manufacturer replaces an
                        // earlier entry with the same id.
                        comObjects?.ComObjectList.ForEach(c => data.ComObjects[c.Id] = c);
                        comObjectRefs?.ComObjectsRefList.ForEach(r => data.ComObjectRefs[r.Id] = r);
                    }
                }

                // Languages without a TranslationUnit are skipped. The result is null when the
                // manufacturer has no Languages, and the empty fallback below handles that case.
                var elements = manufacturer.Languages?.LanguageList.Where(l => l.TranslationUnit != null).SelectMany(l => l.TranslationUnit.TranslationElementList);
                foreach (TranslationElement element in elements ?? Enumerable.Empty<TranslationElement>())
                {
                    // TryAdd keeps the first element for a RefId. If languages come in the order
                    // en, de, the en translation stays and the de one is ignored.
                    data.DictionaryApGs.TryAdd(element.RefId, element);
                }
            }

            return data;
        }
    }
}
