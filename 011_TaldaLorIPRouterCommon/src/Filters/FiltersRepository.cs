/*
 * Keeps the input and output filter rules and stores them in an XML file under the config path,
 * with a copy under the backup path. Save writes the file and reads it back to check that it
 * parses, retrying the write once, then copies the result to the backup. If both tries fail, it
 * reloads from disk instead. Load reads the main file and falls back to the backup, rewriting the
 * main file from it. When neither can be read it sets empty lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Router.Common.Persistance;
using TaldaLor.IP.Router.Common.Utilities;

namespace TaldaLor.IP.Router.Common.Filters
{
    public sealed class FiltersRepository : IFiltersRepository
    {
        private const string FiltersConfigFile = "filters_service.xml";
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<FiltersRepository>();

        private readonly string _configFile = Path.Combine(Constants.ConfigPath, FiltersConfigFile);
        private readonly string _configBackupFile = Path.Combine(Constants.ConfigBackupPath, FiltersConfigFile);

        private IXMLPersistingService _xmlPersistingService;

        public event EventHandler FilterSourceChanged;

        public FiltersRepository()
        {
            _xmlPersistingService = new XMLPersistingService();
        }

        public List<FilterRule> InputFilters { get; set; }

        public List<FilterRule> OutputFilters { get; set; }

        public void Save()
        {
            // The short-circuit skips the second call when the first succeeds, so this is a single
            // retry.
            if (TrySaveFile(InputFilters, OutputFilters) || TrySaveFile(InputFilters, OutputFilters))
            {
                Logger.Info("Filters successfully saved to '{0}'.", _configFile);
                Backup();
            }
            else
            {
                // fallback to latest working state
                Load();
            }
        }

        private void Backup()
        {
            try
            {
                // Overwrites the previous backup; a failure is only logged, so the backup can lag
                // behind the main file.
                File.Copy(_configFile, _configBackupFile, true);
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to backup filter configuration", ex);
            }
        }

        private bool TrySaveFile(List<FilterRule> inputFilters, List<FilterRule> outputFilters)
        {
            try
            {
                // FileMode.Create truncates the existing file, so a write that fails partway
                // leaves the main file damaged until the next successful save.
                using (var sw = new StreamWriter(File.Open(_configFile, FileMode.Create, FileAccess.Write, FileShare.None), Encoding.UTF8))
                {
                    _xmlPersistingService.Persist(new FiltersPersistanceWrapper { InputFilters = inputFilters, OutputFilters = outputFilters }, sw);
                    sw.Flush();
                    // Runs while the writer is still open, after the flush.
                    FileHelper.AllowAllUserAccessConfigFile(_configFile);
                }

                // Success means the written file parses back to a non-null wrapper, not that its
                // rules match the lists given.
                return IsConfigValid();
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to serialize filter configuration data", ex);
            }

            return false;
        }

        private bool IsConfigValid()
        {
            return LoadFilters(_configFile) != null;
        }

        public void Load()
        {
            var filterWrapper = LoadFilters(_configFile) ?? LoadBackupFilters();

            // Null lists become empty lists, so callers never see null after Load.
            InputFilters = filterWrapper != null && filterWrapper.InputFilters != null ? filterWrapper.InputFilters : new List<FilterRule>();
            OutputFilters = filterWrapper != null && filterWrapper.OutputFilters != null ? filterWrapper.OutputFilters : new List<FilterRule>();
        }

        private FiltersPersistanceWrapper LoadBackupFilters()
        {
            var filtersPersistanceWrapper = LoadFilters(_configBackupFile);
            if (filtersPersistanceWrapper != null)
            {
                // Rewrites the main file from the backup so the next Load reads it directly; the
                // returned result is ignored.
                TrySaveFile(filtersPersistanceWrapper.InputFilters, filtersPersistanceWrapper.OutputFilters);
            }

            return filtersPersistanceWrapper;
        }

        private FiltersPersistanceWrapper LoadFilters(string fileName)
        {
            if (!File.Exists(fileName))
            {
                Logger.Info("Filter configuration file '{0}' doesn't exist. Use default config.", fileName);
                // Null tells the caller to try the backup or fall back to empty lists.
                return null;
            }

            var loadedFilters = LoadFile(fileName);
            if (loadedFilters != null)
            {
                Logger.Info("Loaded filter configuration from '{0}'.", fileName);
            }

            return loadedFilters;
        }

        private FiltersPersistanceWrapper LoadFile(string fileName)
        {
            FiltersPersistanceWrapper filterWrapper = null;
            try
            {
                using (var sr = new StreamReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
                {
                    filterWrapper = _xmlPersistingService.Load<FiltersPersistanceWrapper>(sr);
                }
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Info("Could not load filter configuration from " + fileName);
                Logger.Warn(ioe.ToString());
            }

            return filterWrapper;
        }
    }
}
