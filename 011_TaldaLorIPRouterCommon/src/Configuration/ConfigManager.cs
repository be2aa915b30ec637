/*
 * Keeps an application settings file in the current user's local app data, with a copy under the
 * working path used to restore it. The constructor loads the main file, falls back to the copy
 * (which is written back to the main path), or else saves the executable's own configuration as a
 * new main file. Reads retry once from the copy after a ConfigurationErrorsException. Writes are
 * saved, reloaded to check them, and then copied to the backup path. A file that fails to parse is
 * deleted, so the next load sees it as missing.
 */
using System;
using System.IO;
using System.Configuration;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Router.Common.Utilities;

namespace TaldaLor.IP.Router.Common.Configuration
{
  public partial class ConfigManager
  {
    public ConfigManager()
    {
      // Both paths share one file name: the main file lives in local app data and the backup under
      // WorkingPath.
      _configurationFilePath = Path.Combine(Constants.CuurentUserLocalAppData, GLOBAL_CONFIG_FILE_NAME_PATTERN);
      _configurationBackupFilePath = Path.Combine(Constants.WorkingPath, GLOBAL_CONFIG_FILE_NAME_PATTERN);
      // Backup's File.Copy needs this folder to exist.
      CreateBackupFolder();

      // LoadDefaultConfigurationFile assigns the configuration field itself, so null here means
      // neither the main file nor the backup could be loaded.
      if (LoadDefaultConfigurationFile() == null)
      {
        // No config file found
        IsCustomConfigFileUsed = true;
        // The executable's own configuration is saved in Full mode to the main path and then
        // reopened from there, so later Save calls write to that file; if reopening fails the
        // in-memory instance is kept.
        configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        configuration.SaveAs(_configurationFilePath, ConfigurationSaveMode.Full);
        configuration = LoadConfiguration(_configurationFilePath) ?? configuration;
      }      
    }

    private void CreateBackupFolder()
    {
      if (!Directory.Exists(Constants.WorkingPath))
      {
        Directory.CreateDirectory(Constants.WorkingPath);
      }      
    }

    /// <summary>
    /// True only when the constructor had to create the file.
    /// </summary>
    public bool IsCustomConfigFileUsed { get { return _isCustomConfigurationFileLoaded; } private set { _isCustomConfigurationFileLoaded = value; } }

    public System.Configuration.Configuration LoadDefaultConfigurationFile()
    {
      configuration = LoadConfiguration(_configurationFilePath);
      // A backup that loads is also saved over the main path.
      configuration ??= LoadBackupConfiguration();

      return configuration;
    }

    public string ReadAppSetting(string key)
    {
      if (configuration != null)
      {
        try
        {
          return ReadSetting(key);
        }
        catch (ConfigurationErrorsException ex)
        {
          _logger.Error("Error while Getting value.Trying to restore from '..bak'.", ex);
          _logger.Info("Load backup configuration.");
          // If the backup cannot be loaded, the current instance is kept and the retry reads it
          // again.
          configuration = LoadBackupConfiguration() ?? configuration;

          try 
          {
            return ReadSetting(key);
          }
          catch (ConfigurationErrorsException ex2)
          {
            _logger.Error("Reload from _backup configuration files failed", ex2);
            // Null here means the same to callers as a missing key.
            return null;
          }
        }
      }
      else
      {
        _logger.Warn("Read app setting, but Configuration instance is null!");
        return null;
      }
    }

    private string ReadSetting(string key)
    {
      var appSettings = configuration.AppSettings;

      // A missing key gives null, not an exception.
      if (null == appSettings.Settings[key])
      {
        _logger.Info("Read app setting '{0}', key found in configuration file {1}", key, configuration.FilePath);
        return null;
      }

      return appSettings.Settings[key].Value;
    }

    public void AddOrUpdateAppSetting(string key, string value)
    {
      if (configuration != null)
      {
        try
        {
          // Try to write and make a backup - Yeah: Less Exceptions!
          if (TryWriteSetting(key, value))
          {            
            Backup();
          }
          else if (TryWriteSetting(key, value))
          {                         
            Backup();
          }
          else
          {
            // delete config file while write -> so backup!            
            configuration = LoadBackupConfiguration() ?? configuration;
            WriteSetting(key, value);
            configuration.Save(ConfigurationSaveMode.Modified);
          }
          
          // This makes ConfigurationManager reread appSettings on its next access.
          ConfigurationManager.RefreshSection(configuration.AppSettings.SectionInformation.Name);
          _logger.Info("Set app setting '{0}' to {1}", key, value);
        }
        catch (Exception ex)
        {
          // Every exception stops here after logging, so callers cannot tell that the write
          // failed.
          _logger.Error($"Failed writing key value '{key}' {value}", ex);
          // Simply log, Exception inspector might react and shutdown taldalor ip-router
        }
      }
    }

    /// <summary>
    /// An existing backup is overwritten; a failed copy is only logged.
    /// </summary>
    private void Backup()
    {
      // Copy configuration file to backup
      try
      {
        File.Copy(_configurationFilePath, _configurationBackupFilePath, true);
      }
      catch (Exception ex)
      {
        _logger.Warn("Error while backup configuration file.", ex);
      }
    }

    private bool TryWriteSetting(string key, string value)
    {
      bool success = false;

      try
      {        
        WriteSetting(key, value);

        configuration.Save(ConfigurationSaveMode.Modified);
        // Success rests on the saved file reloading with at least one setting, not only on Save
        // completing.
        success = IsConfigValid();

        // This runs even when the check failed, as long as nothing above threw.
        Utilities.FileHelper.AllowAllUserAccessConfigFile(_configurationFilePath);
      }
      catch (ConfigurationErrorsException ex)
      {
        _logger.Error("Try write key value. Error while Adding or updating app setting '" + key + "' to " + value, ex);
        success = false;
      }

      return success;
    }

    private void WriteSetting(string key, string value)
    {
      var appSettings = configuration.AppSettings.Settings;

      if (null == appSettings[key])
      {
        appSettings.Add(key, value);
      }
      else
      {
        appSettings[key].Value = value;
      }
    }

    private bool IsConfigValid()
    {
      try
      {
        var testConfiguration = LoadConfiguration(_configurationFilePath);
        // A file that loads but holds zero settings counts as invalid.
        return testConfiguration != null && testConfiguration.AppSettings.Settings.Count > 0;
      }
      catch (Exception)
      {
       return false;
      }
    }

    private System.Configuration.Configuration LoadBackupConfiguration()
    {
      // This local hides the field; callers decide whether to assign the result.
      var configuration = LoadConfiguration(_configurationBackupFilePath);

      if (configuration != null)
      {
        try
        {
          // If saving or reloading throws, the instance loaded from the backup path is returned.
          configuration.SaveAs(_configurationFilePath, ConfigurationSaveMode.Full);
          FileHelper.AllowAllUserAccessConfigFile(_configurationFilePath);
          configuration = LoadConfiguration(_configurationFilePath) ?? configuration;
        }
        catch (Exception ex)
        {
          _logger.Warn("Error while backup configuration file.", ex);
        }
      }

      return configuration;
    }

    private System.Configuration.Configuration LoadConfiguration(string fileName)
    {
      try
      {
        // A missing file gives null without logging.
        if (File.Exists(fileName))
          return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = fileName }, ConfigurationUserLevel.None);
        else
          return null;
      } 
      catch (ConfigurationErrorsException ex)
      {
        _logger.Warn("Error while loading " + fileName, ex);

        // Now delete the file 
        try
        {
          // Deleting the unreadable file means the next load for this path returns null before
          // parsing.
          File.Delete(fileName);
        }
        catch (Exception ex2)
        {
          _logger.Warn("Error while deleting " + fileName, ex2);
        }
        return null; 
      }
    }
  }

  #region Global
  public partial class ConfigManager
  {
    private readonly string _configurationFilePath;
    private readonly string _configurationBackupFilePath;

    /// <summary>
    /// Every read and write uses this instance; each successful load replaces it.
    /// </summary>
    private System.Configuration.Configuration configuration;
    private bool _isCustomConfigurationFileLoaded;

    private const string GLOBAL_CONFIG_FILE_NAME_PATTERN = Constants.ApplicationConfigFileName;

    /// <summary>
    /// False when no configuration file was found and a fresh one was created.
    /// </summary>
    public bool HasConfiguration => !IsCustomConfigFileUsed;

    /// <summary>
    /// One static logger is shared by every instance.
    /// </summary>
    private static readonly LogManagerFactory _logger = LogManager.GetLogger<ConfigManager>();
  }
  #endregion
}
