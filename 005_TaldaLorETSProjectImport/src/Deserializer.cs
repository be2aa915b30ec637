/*
 * Reads KNX project archives: it tells whether one is password protected, reads the project Guid,
 * or extracts everything and merges the XML parts into one KNX model. Full import runs through
 * GetProjectData: ExtractProject unpacks the outer archive and any nested project zip into a
 * per-instance temp directory, DeserializeProjectFiles finds parts by path patterns and merges
 * them, and the directory is deleted afterwards. The static checks open zips directly and copy
 * nested zips or entries to temporary files, because GetKNXElement reads only from a path. Zip
 * errors whose message mentions "password" become InvalidPasswordException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import
{
    internal partial class Deserializer
    {
        #region Fields

        /// <summary>
        /// Local name the root element must have; GetKNXElement and GetTargetNamespace ignore files
        /// whose root has another name.
        /// </summary>
        private const string KNXElementName = "KNX";

        /// <summary>
        /// uri for project
        /// </summary>
        internal const string NS_Project12 = @"http://knx.org/xml/project/12";
        
        /// <summary>
        /// uri for project
        /// </summary>
        internal const string NS_Project13 = @"http://knx.org/xml/project/13";
        
        /// <summary>
        /// uri for project
        /// </summary>
        internal const string NS_Project14 = @"http://knx.org/xml/project/14";

        /// <summary>
        /// uri for project
        /// </summary>
        internal const string NS_Project20 = @"http://knx.org/xml/project/20";

        /// <summary>
        /// uri for project 2.1
        /// </summary>
        internal const string NS_Project21 = @"http://knx.org/xml/project/21";

        /// <summary>
        /// uri for project 2.2
        /// </summary>
        internal const string NS_Project22 = @"http://knx.org/xml/project/22";

        /// <summary>
        /// uri for project 23
        /// </summary>
        internal const string NS_Project23 = @"http://knx.org/xml/project/23";

        /// <summary>
        /// Namespaces GetKNXElement accepts on the root element; any other namespace raises
        /// UnsupportedVersionException before the serializer is built.
        /// </summary>
        private static readonly string[] NS_Projects = { NS_Project12, NS_Project13, NS_Project14, NS_Project20, NS_Project21, NS_Project22, NS_Project23};

        /// <summary>
        /// Ends in a backslash so that appending ".zip" in the static constructor yields an escaped
        /// dot; the result matches nested project zip names such as "P-0A1B.zip".
        /// </summary>
        private const string regHW2Pattern = @".*\w-\w{4}\";
        private static readonly string pathSeparator;
        private static readonly string regManu10PatternStart;
        private static readonly string regManu10PatternEnd;
        private static readonly string regZipPattern;
        private const string regHW2ProductsPattern = @"(.*M-\w{4}_A-\w{4}-\w{2}-\w{4}.*.xml)";
        private const string regHW2HardwarePattern = @"(.*Hardware.xml)";
        private const string regMasterPattern = @"(.*knx_master.xml)";

        /// <summary>
        /// These instance initializers read strings set in the static constructor, which the
        /// runtime runs before any instance is built, so the patterns are never null here.
        /// </summary>
        private Regex regManu10Start = new Regex(regManu10PatternStart);
        private Regex regManu10End = new Regex(regManu10PatternEnd);
        private Regex regHW2Products = new Regex(regHW2ProductsPattern);
        private Regex regHW2Hardware = new Regex(regHW2HardwarePattern);
        private Regex regMaster = new Regex(regMasterPattern);
        private Regex regZip = new Regex(regZipPattern);
        /// <summary>
        /// Directory shared by ExtractProject, DeserializeProjectFiles and GetProjectData; it is
        /// deleted and recreated on each import.
        /// </summary>
        private string tempPath = String.Empty;

        private static readonly LogManagerFactory Log;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes static members of the <see cref="Deserializer" /> class.
        /// </summary>
        static Deserializer()
        {
            Log = LogManager.GetLogger<Deserializer>();
            regZipPattern = regHW2Pattern + ".zip";
            char pathChar = System.IO.Path.DirectorySeparatorChar;
            pathSeparator = pathChar.ToString();
            // "Manufacturer-" must be followed by a directory separator: '\' in extracted Windows
            // paths, '/' in zip entry names and other platforms.
            regManu10PatternStart = @".*Manufacturer-[\\/]";
            regManu10PatternEnd = regManu10PatternStart + @".*-Catalog.xml";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Deserializer" /> class.
        /// </summary>
        internal Deserializer()
        {
            // GetTempPath ends with a separator, so each instance gets its own Guid-named
            // directory under the system temp folder.
            tempPath = Path.GetTempPath() + Guid.NewGuid().ToString();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified file is password protected.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        ///   <c>true</c> if the specified file is password protected; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsPasswordProtected(string path)
        {
            // Both streams are disposed when the check returns, including when it returns early
            // from inside the entry loop.
            using (var fs = File.OpenRead(path))
            using (var zipFile = new ZipFile(fs))
            {
                return IsPasswordProtected(zipFile);
            }
        }
        
        /// <summary>
        /// Determines whether the specified <see cref="ZipFile"/> is password protected.
        /// </summary>
        /// <param name="zipFile"></param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="ZipFile"/> is password protected; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsPasswordProtected(ZipFile zipFile)
        {
            // Stops at the first encrypted entry, so one protected file is enough to report the
            // whole archive as protected.
            foreach (ZipEntry entry in zipFile)
            {
                if (entry.IsCrypted)
                {
                    return true;
                }
                // A nested project zip ("P-0A1B.zip") is copied to a temp file and checked the
                // same way, because the outer archive can be unencrypted while the inner one is
                // protected.
                if (Regex.IsMatch(entry.Name, regZipPattern))
                {
                    Stream inputStream = zipFile.GetInputStream(entry);
                    // GetTempFileName creates an empty file, and the nested zip is copied into it
                    // so it can be reopened as a ZipFile by path.
                    var tempFilePath = Path.GetTempFileName();
                    using (var outStream = File.OpenWrite(tempFilePath))
                    {
                        inputStream.CopyTo(outStream);
                        outStream.Flush();
                        // The output stream is closed before the recursive check so that the temp
                        // file can be opened again for reading.
                        outStream.Close();
                        try
                        {
                            if (IsPasswordProtected(tempFilePath))
                            {
                                return true;
                            }
                        }
                        finally
                        {
                           // Runs whether the nested check returns or throws, so no copy of the
                           // inner zip is left in the temp folder.
                           File.Delete(tempFilePath);
                        }
                    }
                }
            }
            // Reached only when no entry at any nesting level is encrypted.
            return false;
        }

        /// <summary>
        /// Reads the project Guid from the project file, or from the one in the nested project zip
        /// of a password-protected file, without extracting the rest.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="password">The password to open the zip. <c>null</c> if not password protected</param>
        internal static string GetProjectGuid(string path, string password)
        {
            using (var fs = File.OpenRead(path))
            using (var zipFile = new ZipFile(fs))
            {
                // A null password is passed through unchanged; for an unprotected archive it has
                // no effect.
                zipFile.Password = password;
                // The first entry that matches either pattern decides the result, so an outer
                // archive holding a nested project zip is searched through that zip.
                foreach (ZipEntry entry in zipFile)
                {
                    if (Regex.IsMatch(entry.Name, regZipPattern))
                    {
                        return GetProjectGuidWithPassword(zipFile, entry, password);
                    }
                    if (Regex.IsMatch(entry.Name, regManu10PatternEnd))
                    {
                        return GetProjectGuid(zipFile, entry);
                    }
                }
            }
            // Null means the archive has neither a nested project zip nor a catalog-like entry.
            return null;
        }

        private static string GetProjectGuidWithPassword(ZipFile zipFile, ZipEntry entry, string password)
        {
            // The nested zip is copied out so the public overload can open it with the same
            // password and search it the same way.
            Stream inputStream = zipFile.GetInputStream(entry);
            var tempFilePath = Path.GetTempFileName();
            using (var outStream = File.OpenWrite(tempFilePath))
            {
                inputStream.CopyTo(outStream);
                outStream.Flush();
                outStream.Close();
                try
                {
                    return GetProjectGuid(tempFilePath, password);
                }
                finally
                {
                    File.Delete(tempFilePath);
                }
            }
        }

        /// <summary>
        /// Copies one entry to a temp file, parses it as a KNX document and returns
        /// ProjectInformation.Guid.
        /// </summary>
        private static string GetProjectGuid(ZipFile zipFile, ZipEntry projectFile)
        {
            try
            {
                Stream inputStream = zipFile.GetInputStream(projectFile);
                string tmp = Path.GetTempFileName();
                using (var outStream = File.OpenWrite(tmp))
                {
                    inputStream.CopyTo(outStream);
                    outStream.Flush();
                    outStream.Close();
                    try
                    {
                        return GetKNXElement(tmp).Project.ProjectInformation.Guid;
                    }
                    finally
                    {
                        File.Delete(tmp);
                    }            
                }
            }
            catch (Exception ex)
            {
                // Wrong or missing passwords surface as a ZipException; only its message text
                // tells them apart from other zip errors.
                if (ex is ZipException && ex.Message.Contains("password"))
                {
                    throw new InvalidPasswordException("password supplied");
                }
                throw ex;
            }
        }

        /// <summary>
        /// Gets the project data.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="password">The password to open the zip. <c>null</c> if not password protected</param>
        /// <returns></returns>
        /// <exception cref="TaldaLor.ETS.Project.Import.Exceptions.InvalidPasswordException">
        /// </exception>
        internal DeserializerModel GetProjectData(string path, string password = null)
        {
            // Stays null only if an exception leaves the method, so callers get either a model or
            // an exception.
            DeserializerModel dModel = null;
            try
            {
                // The order matters: extraction fills tempPath, deserialization scans it, and only
                // then is it removed.
                ExtractProject(path, password);
                dModel = DeserializeProjectFiles();
                DeleteTempDirectory(tempPath);
            }
            catch (Exception ex)
            {
                // Cleanup runs before the exception is translated, and DeleteTempDirectory
                // swallows its own errors, so the original failure is not hidden.
                DeleteTempDirectory(tempPath);
                // A wrong or missing password is again detected by message text ("Invalid
                // password", "No password available"). Every other error is rethrown unchanged.
                var badPassword = ex is ZipException && ex.Message.Contains("password");
                if (badPassword)
                {
                    throw new InvalidPasswordException("Invalid password");
                }
                // A bare throw keeps the original stack trace for every non-password error.
                throw;
            }
            return dModel;
        }

        /// <summary>
        /// Extracts the project.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="password">The password the open the zip. <c>null</c> if not password protected</param>
        private void ExtractProject(string path, string password)
        {
            // A protected archive holds a second, inner zip that needs the same password; without
            // one, its encrypted entries fail like a wrong password.
            CreateTempDirectory(tempPath);
            ExtractFile(path, tempPath, password);
            // The whole extracted tree is searched, and only the first zip whose path matches the
            // project zip pattern is unpacked.
            string[] files = Directory.GetFiles(tempPath, "*.zip", SearchOption.AllDirectories);
            string zipFile = files.Where(x => regZip.IsMatch(x)).FirstOrDefault();
            if (zipFile != null)
            {
                // The inner zip goes into a sibling directory named after it, e.g.
                // ".../P-0A1B.zip" is unpacked into ".../P-0A1B", which still lies inside tempPath
                // and so is found by DeserializeProjectFiles.
                string extension = zipFile.Substring(0, zipFile.Length - 4); // ZipExtenstion is 4 chars

                ExtractFile(zipFile, extension, password);
            }
        }

        private void ExtractFile(string filePath, string targetDirectory, string password)
        {
            // An empty string is treated like null, and no password is set on the archive.
            bool hasPassword = !string.IsNullOrEmpty(password);

            string targetRoot = Path.GetFullPath(targetDirectory);
            // The trailing separator makes the prefix check exact: with root "/tmp/abc/", a path
            // in "/tmp/abcdef/" no longer passes as if it were inside.
            if (!targetRoot.EndsWith(pathSeparator, StringComparison.Ordinal))
            {
                targetRoot += pathSeparator;
            }

            ZipFile zipFile = null;
            try
            {
                using (var baseFile = File.OpenRead(filePath))
                {
                    zipFile = new ZipFile(baseFile);
                    if (hasPassword)
                    {
                        zipFile.Password = password;
                    }

                    foreach (ZipEntry entry in zipFile)
                    {
                        bool isFile = entry.IsFile;
                        String entryFileName = entry.Name;
                        if (!isFile)
                        {
                            continue;
                        }

                        // The entry name is resolved to an absolute path; names such as "../x.xml"
                        // resolve outside targetRoot and are skipped below.
                        string fullZipToPath = Path.GetFullPath(Path.Combine(targetDirectory, entryFileName));
                        if (!fullZipToPath.StartsWith(targetRoot, StringComparison.Ordinal))
                        {
                            continue;
                        }

                        // A 4 KB buffer is allocated for each entry and used by StreamUtils.Copy
                        // to move the decompressed bytes.
                        var buffer = new byte[4096];
                        var inputStream = zipFile.GetInputStream(entry);

                        string directoryName = Path.GetDirectoryName(fullZipToPath);
                        // Parent folders named in the entry path are created first, because
                        // File.Create fails when its directory does not exist.
                        bool isDirectory = directoryName.Length > 0;
                        if (isDirectory)
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        // File.Create overwrites an existing file of the same name, so a repeated
                        // entry name keeps the last copy written.
                        using (FileStream streamWriter = File.Create(fullZipToPath))
                        {
                            StreamUtils.Copy(inputStream, streamWriter, buffer);
                        }
                    }
                }
            }
            finally
            {
                if (zipFile != null)
                {
                    // IsStreamOwner makes Close release the underlying file stream as well as the
                    // zip, and this runs even when an entry fails to decrypt.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }
        }

        private DeserializerModel DeserializeProjectFiles()
        {
            // The parts are found by matching full paths against the patterns, so the same regexes
            // work at any depth of the extracted tree.
            string[] projectDirectoryFiles = Directory.GetFiles(this.tempPath, "*", SearchOption.AllDirectories);
            string regMasterHit = projectDirectoryFiles.FirstOrDefault(
                x => this.regMaster.IsMatch(x));
            // For each single-file role, FirstOrDefault takes the first match in the order
            // Directory.GetFiles returns paths.
            string regManu10HitStart = projectDirectoryFiles.FirstOrDefault(
                x => this.regManu10Start.IsMatch(x));
            string regManu10HitEnd = projectDirectoryFiles.FirstOrDefault(
                x => this.regManu10End.IsMatch(x));
            IEnumerable<string> regHW2ProductHits = projectDirectoryFiles.Where(
                x => this.regHW2Products.IsMatch(x));
            IEnumerable<string> regHW2ManuHits = projectDirectoryFiles.Where(
                x => this.regHW2Hardware.IsMatch(x));

            // A fresh KNX is the default, so the master-data and project assignments below have
            // an object to write into.
            DeserializerModel dModel = new DeserializerModel
            {
                RawData = new KNX()
            };

            if (!String.IsNullOrEmpty(regManu10HitStart))
            {
                // When such a file exists, the namespace is taken from it, it replaces the default
                // KNX, and the parts read next are merged into it.
                dModel.IdDefinition = GetTargetNamespace(regManu10HitStart);
                dModel.RawData = GetKNXElement(regManu10HitStart);
            }
            if (!String.IsNullOrEmpty(regMasterHit))
            {
                // Only the MasterData section of the master file is kept and grafted onto the
                // current model.
                dModel.RawData.MasterData = GetKNXElement(regMasterHit).MasterData;
            }
            if (!String.IsNullOrEmpty(regManu10HitEnd))
            {
                dModel.RawData.Project.ProjectInformation = GetKNXElement(regManu10HitEnd).Project.ProjectInformation;
            }

            // Each product file contributes its first manufacturer, with the hardware list taken
            // from the first hardware file that lists the same RefId.
            foreach (string item in regHW2ProductHits)
            {
                var mData = GetKNXElement(item).ManufacturerData.Manufacturers.FirstOrDefault();
                mData.HardwareList = GetHardwareList(mData.RefId, regHW2ManuHits).ToList();
                dModel.RawData.ManufacturerData.Manufacturers.Add(mData);
            }
            // get and add hardware2
            IEnumerable<ManufacturerData> hardwareList = GetHardwareManufacturerData(regHW2ManuHits);
            // Manufacturers from every hardware file are added next, but only if no manufacturer
            // with the same RefId is present yet; e.g. after products added M-0001, a hardware
            // file listing M-0001 and M-0002 adds only M-0002.
            foreach (Manufacturer item in hardwareList.SelectMany(x => x.Manufacturers))
            {
                bool any = dModel.RawData.ManufacturerData.Manufacturers.Any(x => x.RefId == item.RefId);
                if (!any)
                {
                    dModel.RawData.ManufacturerData.Manufacturers.Add(item);
                }
            }

            return dModel;
        }

        /// <summary>
        /// Returns null when the root element is not KNX; the namespace is checked before any
        /// deserialization starts.
        /// </summary>
        private static KNX GetKNXElement(string path)
        {
            KNX obj = null;
            try
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(path, settings))
                {
                    // IsStartElement skips to the first content node and tests its local name,
                    // leaving the reader on the root for the serializer.
                    if (reader.IsStartElement(KNXElementName))
                    {
                        string ns = reader.NamespaceURI; 
                        if (!NS_Projects.Contains(ns))
                        {
                            throw new UnsupportedVersionException("Version is not supported");
                        }
                        // Passing the document's namespace as default lets the same KNX model
                        // class bind to every accepted project version.
                        var serializer = new XmlSerializer(typeof(KNX), ns);
                        obj = (KNX)serializer.Deserialize(reader);
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex.ToString());
                throw new DeserializationException("KNX element could not be deserialized.", ex);
            }

            return obj;
        }

        /// <summary>
        /// Returns the root namespace of a KNX document, or an empty string when the root element
        /// has another name; the value is stored as IdDefinition.
        /// </summary>
        private static string GetTargetNamespace(string path)
        {
            try
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(path, settings))
                {
                    if (reader.IsStartElement(KNXElementName))
                    {
                        return reader.NamespaceURI;
                    }
                }
                return String.Empty;
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex.ToString());
                throw new DeserializationException("KNX element could not be deserialized.", ex);
            }
        }

        /// <summary>
        /// Each call parses every hardware file again until one lists a manufacturer with this
        /// RefId, and returns that manufacturer's hardware list.
        /// </summary>
        private static IEnumerable<Hardware> GetHardwareList(string refId, IEnumerable<string> path)
        {
            string refId1 = refId;
            foreach (string item in path)
            {
                KNX _knx = GetKNXElement(item);
                Manufacturer _ManuData = _knx.ManufacturerData.Manufacturers.Where(x => x.RefId == refId1).FirstOrDefault();
                if (_ManuData != null)
                {
                    return _ManuData.HardwareList;
                }
            }
            // An empty list, not null, so callers can store it directly when no hardware file
            // matches.
            return new List<Hardware>();
        }

        private static IEnumerable<ManufacturerData> GetHardwareManufacturerData(IEnumerable<string> path)
        {
            // ToList parses each hardware file once, right away, rather than on each enumeration.
            return path.Select(x => GetKNXElement(x).ManufacturerData).ToList();
        }
        #endregion

        /// <summary>
        /// Any existing directory is removed first, so files left over under the same path cannot
        /// be picked up by the pattern scan.
        /// </summary>
        private static void CreateTempDirectory(string path)
        {
            try
            {
                DeleteTempDirectory(path);
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                // Failures are only logged; a directory that was not created makes the following
                // extraction fail instead.
                Log.Error(ex.ToString());
            }
        }

        private static void DeleteTempDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Deletes recursively, including the nested zip's extracted folder.
                    Directory.Delete(path, true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so cleanup in GetProjectData never replaces the
                // exception being handled.
                Log.Error(ex.ToString());
            }
        }
    }
}
