/*
 * Imports a project file by choosing a path from its extension, compared without regard to case. A
 * ".knxproj" file is read by Deserializer, with the optional password, and converted to
 * EtsProjectData by KnxProjectTransformer. An ".esf" file goes to EsfImporter, and any other file
 * gives null. The remaining methods pass straight through to Deserializer.
 */
using System;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Model;
using TaldaLor.ETS.Project.Import.Transformer;

namespace TaldaLor.ETS.Project.Import
{
    public static class Importer
    {
        #region Fields

        private const string KNXPROJ = ".knxproj";
        private const string ESF = ".esf";

        #endregion

        #region Methods

        public static EtsProjectData Import(string fileName, string password = null)
        {
           if (fileName == null)
                throw new ArgumentNullException(nameof(fileName));

            if (fileName.EndsWith(KNXPROJ, StringComparison.OrdinalIgnoreCase))
            {
                Deserializer des = new Deserializer();
                var container = des.GetProjectData(fileName, password);
                // The transformer maps the raw deserialized container into the EtsProjectData
                // model that callers receive.
                var transformer = new KnxProjectTransformer(container);
                return transformer.EtsProjectData;
            }

            if (fileName.EndsWith(ESF, StringComparison.OrdinalIgnoreCase))
            {
             EsfImporter esfImporter = new EsfImporter();
				// The password is not used on this path.
				return esfImporter.Import(fileName);
            }

            // An unrecognised extension returns null instead of throwing, so callers must check
            // the result.
            return null;
        }
        
        public static bool IsPasswordProtected(string fileName)
        {
            return Deserializer.IsPasswordProtected(fileName);
        }

        public static string GetProjectGuid(string filePath, string password = null)
        {
            return Deserializer.GetProjectGuid(filePath, password);
        }

        #endregion Methods
    }
}
