/*
 * Stores the router's settings as string key/value application settings through a ConfigManager,
 * converting typed values such as integers, booleans, IP addresses and USB device name/path pairs
 * to and from text on each access. The constructor creates the manager and writes a full set of
 * defaults through SetDefaults when the manager reports no configuration yet. Getters here read
 * the stored text fresh on every call and fall back to a default when it is missing or does not
 * parse. Setters for the ZeroMQ, LAN and multicast addresses and for the normal-mode flag raise
 * their change event right after writing, so a handler that reads the property back sees the new
 * value.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.Router.Common.Model;
using System.Collections.Generic;
using System.Net;

namespace TaldaLor.IP.Router.Common.Configuration
{
    /// <summary>
    /// Implementation of the configuration reepostory. This implementation provides persistent storage of the configuration via a plattform specific storage.
    /// </summary>
    public partial class ConfigurationRepository : IConfigurationRepository
    {
        private const string VersionString = "15.15.0";

        private static readonly LogManagerFactory Log = LogManager.GetLogger<ConfigurationRepository>();

        /// <summary>
        /// Every setting in this class is read and written through this manager; it is created in
        /// the constructor before any property is touched.
        /// </summary>
        private ConfigManager _configManager;

        /// <summary>
        /// baud rate for com port
        /// 
        /// </summary>
        private const int DefaultBaudRate = 19200;

        #region name for the first entry of the XNet interface as default
        /// <summary>
        /// Stored as the DeviceName by SetDefaults.
        /// </summary>
        private const string XNetInterface = "TaldaLor IP-Router";
        #endregion

        /// <summary>
        /// Defaults are written only when no configuration exists, so an existing stored
        /// configuration is left untouched on startup.
        /// </summary>
        public ConfigurationRepository()
        {
            _configManager = new ConfigManager();
            if (!_configManager.HasConfiguration)
            {
                // With an empty device list FirstOrDefault yields null, so the USB name and path
                // are stored as empty strings and the UsbDevice getter later returns null.
                SetDefaults(new List<IPInterface>(), new List<UsbDevice>());
            }
        }

        #region IIPConfiguration Members

        public bool HasConfiguration => _configManager.HasConfiguration;

        /// <summary>
        /// Each assignment goes through the public setter, so the address assignments raise their
        /// change events. A null or empty product version is ignored by the Version setter, and an
        /// unparsable physical address is only logged.
        /// </summary>
        public void SetDefaults(IEnumerable<IPInterface> lanInterfaces, IEnumerable<UsbDevice> usbDevices)
        {
            Language = GetDefaultLanguage();
            UsbDevice = usbDevices.FirstOrDefault();
            ComPort = string.Empty;
            GroupAddressType = Filters.GroupAddressType.ThreeLvl.ToString();
            // Stores an empty string, which the getter turns back into null.
            ZeroMQAddress = null;
            BaudRate = DefaultBaudRate;
            DeviceName = XNetInterface;
            Version = GetProductionVersion();
            PhysicalAddress = "1.1.203";
            MulticastAddress = GetDefaultMulticastAddress(lanInterfaces);
            IpAddress = IPHelper.FindLanAddress();
            IsFirstRun = true;
        }

        #endregion

        #region Application settings

        /// <summary>
        /// Missing or empty means true; any other text counts as true only if it exactly matches
        /// "True" (case-sensitive), so "true" reads as false.
        /// </summary>
        public bool IsFirstRun
        {
            get
            {
                var isFirstRun = _configManager.ReadAppSetting(WellknowConfig.IsFirstRun);
                if (!string.IsNullOrEmpty(isFirstRun)) return isFirstRun.Equals(bool.TrueString);
                return true;
            }
            private set => _configManager.AddOrUpdateAppSetting(WellknowConfig.IsFirstRun, value.ToString());
        }

        #endregion
       
        #region IApplicationVersion Members

        /// <summary>
        /// Returns the stored text as is, which is null or empty when nothing was written; the
        /// setter refuses null or empty values, so an existing version cannot be cleared through
        /// it.
        /// </summary>
        public string Version
        {
            get
            {
                //we will look for existing configured versions
                var version = _configManager.ReadAppSetting(WellknowConfig.Version);

                //if no version is configured, we assume that we are running the first time
                if (string.IsNullOrEmpty(version))
                {
                    Version = version;
                }

                return version;
            }
            set
            {
                //lets write the value only, if it if not null or empty
                if (!string.IsNullOrEmpty(value))
                {
                    _configManager.AddOrUpdateAppSetting(WellknowConfig.Version, value);
                    
                }
            }
        }

        /// <summary>
        /// Takes the product version from the file version resource of the executing assembly's
        /// file.
        /// </summary>
        private static string GetProductionVersion()
        {
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;

            return version;
        }

        /// <summary>
        /// Returns the shared library constant; the interface list is not consulted.
        /// </summary>
        private static IPAddress GetDefaultMulticastAddress(IEnumerable<IPInterface> lanInterfaces)
        {
            return Interface.Constants.DEFAULT_MULTICAST_ADDRESS;
        }

        #endregion

        #region IIPConfiguration Members

        /// <summary>
        /// The culture fallback is only returned, never stored, so it follows the current culture
        /// until a language is set explicitly.
        /// </summary>
        public string Language
        {
            get
            {
                var language = _configManager.ReadAppSetting(WellknowConfig.Language);
                if (string.IsNullOrEmpty(language))
                {
                    return GetDefaultLanguage();
                }
                return language;
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.Language, value);
            }
        }

        private string GetDefaultLanguage()
        {
            // Yields a two-letter code, for example "de" under a German culture.
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLowerInvariant();
        }

        public string DeviceName
        {
            get => _configManager.ReadAppSetting(WellknowConfig.DeviceName);

            set => _configManager.AddOrUpdateAppSetting(WellknowConfig.DeviceName, value);
        }

        /// <summary>
        /// The setter stores the value normalised through IndividualAddress.ToString; if parsing
        /// throws, including on null, the message is logged and the previous value stays.
        /// </summary>
        public string PhysicalAddress
        {
            get => _configManager.ReadAppSetting(WellknowConfig.PhysicalAddress);

            set
            {
                try
                {
                    var individual = IndividualAddress.Parse(value);
                    _configManager.AddOrUpdateAppSetting(WellknowConfig.PhysicalAddress, individual.ToString());
                }
                catch
                {
                    Log.Info("Invalid adress");
                }
                
            }
        }

        /// <summary>
        /// Missing, whitespace-only or unparsable text gives null. Setting null stores an empty
        /// string, and the event fires on every set, even when the value is unchanged.
        /// </summary>
        public IPAddress ZeroMQAddress
        {
            get 
            {
                var address = ReadConfiguration(WellknowConfig.SelectedZeroMQAddress, (string)null);
                if (IPAddress.TryParse(address, out var ipAddress) == true)
                {
                    return ipAddress;
                }
                return null;
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.SelectedZeroMQAddress, value == null ? string.Empty :  value.ToString());
                RaiseZeroMQAddressChanged();
                
            }
        }

        public event EventHandler ZeroMQAddressChanged;

        private void RaiseZeroMQAddressChanged()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            var changeEvent = ZeroMQAddressChanged;
            if (changeEvent == null)
            {
                return;
            }

            changeEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Missing or non-numeric text gives the 19200 default, for example "abc" reads as 19200.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return ReadConfiguration(WellknowConfig.BaudRate, DefaultBaudRate);
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.BaudRate, value.ToString());
            }
        }

        private int ReadConfiguration(string settingsKey, int defaultValue)
        {
            var strValue = _configManager.ReadAppSetting(settingsKey);
            int intValue;
            // Parses with the current culture; null input simply fails and returns the default.
            if (int.TryParse(strValue, out intValue))
            {
                return intValue;
            }
            return defaultValue;
        }

        public string ComPort
        {
            get => _configManager.ReadAppSetting(WellknowConfig.ComPort);

            set => _configManager.AddOrUpdateAppSetting(WellknowConfig.ComPort, value);
        }

        /// <summary>
        /// Both name and path must be non-empty; if either is missing the device reads as null.
        /// </summary>
        public UsbDevice UsbDevice
        {
            get
            {
                string name = _configManager.ReadAppSetting(WellknowConfig.UsbDeviceName);
                string path = _configManager.ReadAppSetting(WellknowConfig.UsbDevicePath);

                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(path))
                {
                    return new UsbDevice()
                    {
                        Name = name,
                        Path = path
                    };
                }

                return null;
            }

            set
            {
                // Null is stored as two empty strings so that the getter reports no device.
                _configManager.AddOrUpdateAppSetting(WellknowConfig.UsbDeviceName, value != null ? value.Name : string.Empty);
                _configManager.AddOrUpdateAppSetting(WellknowConfig.UsbDevicePath, value != null ? value.Path : string.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Same conversion as the ZeroMQ address: missing or unparsable text reads as null, and
        /// each set raises IpAddressChanged.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                var address = ReadConfiguration(WellknowConfig.SelectedIpAddress, (string)null);
                if (IPAddress.TryParse(address, out var ipAddress) == true)
                {
                    return ipAddress;
                }
                return null;

            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.SelectedIpAddress, value == null ? string.Empty : value.ToString());
                RaiseIpAddressChanged();
            }
        }
        public event EventHandler IpAddressChanged;

        private void RaiseIpAddressChanged()
        {
            var changeEvent = IpAddressChanged;
            if (changeEvent == null)
            {
                return;
            }

            changeEvent(this, EventArgs.Empty);
        }
        /// <summary>
        /// SetDefaults stores the enum name of the three-level group address format.
        /// </summary>
        public string GroupAddressType
        {
            get => _configManager.ReadAppSetting(WellknowConfig.GroupAddressType);

            set => _configManager.AddOrUpdateAppSetting(WellknowConfig.GroupAddressType, value);
        }
        #region IMulticastConfiguration Members

        /// <summary>
        /// Missing or unparsable text reads as null; setting null stores an empty string and
        /// MulticastAddressChanged fires on every set.
        /// </summary>
        public IPAddress MulticastAddress
        {
            get
            {
                var address = ReadConfiguration(WellknowConfig.MulticastAddress, (string)null);
                if (IPAddress.TryParse(address, out var ipAddress) == true)
                {
                    return ipAddress;
                }
                return null;
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.MulticastAddress, value == null ? string.Empty : value.ToString());
                RaiseMulticastAddressChanged();

            }
        }

        public event EventHandler MulticastAddressChanged;

        private void RaiseMulticastAddressChanged()
        {
            var changeEvent = MulticastAddressChanged;
            if (changeEvent != null)
            {
                changeEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Whitespace-only text is treated as missing here, so "  " returns the default, unlike
        /// IsFirstRun, which only checks for null or empty.
        /// </summary>
        private string ReadConfiguration(string settingsKey, string defaultValue)
        {
            var value = _configManager.ReadAppSetting(settingsKey);

            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Defaults to true both when nothing is stored and when the text is not a boolean;
        /// bool.TryParse accepts "true" and "false" in any case.
        /// </summary>
        public bool IsNormalMode
        {
            get
            {
                var valueString = ReadConfiguration(WellknowConfig.IsNormalMode, bool.TrueString);
                bool parsedValue;
                if (bool.TryParse(valueString, out parsedValue))
                {
                    return parsedValue;
                }
                return true;
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.IsNormalMode, value.ToString());
                // Raised after the write so handlers reading IsNormalMode see the new mode.
                RaiseModeChanged();
            }
        }

        /// <summary>
        /// Defaults to false both when nothing is stored and when the stored text does not parse.
        /// </summary>
        public bool SendMailOnConnectionLost
        {
            get
            {
                var valueString = ReadConfiguration(WellknowConfig.SendMailOnConnectionLost, bool.FalseString);
                bool parsedValue;
                if (bool.TryParse(valueString, out parsedValue))
                {
                    return parsedValue;
                }
                return false;
            }
            set
            {
                _configManager.AddOrUpdateAppSetting(WellknowConfig.SendMailOnConnectionLost, value.ToString());
            }
        }

        /// <summary>
        /// Stored and returned unchanged with no format check; reads null or empty when never set.
        /// </summary>
        public string ConnectionLostEventMailAddress
        {
            get => _configManager.ReadAppSetting(WellknowConfig.MailAddressOnConnectionLost);

            set => _configManager.AddOrUpdateAppSetting(WellknowConfig.MailAddressOnConnectionLost, value);
        }

        public event EventHandler ModeChanged;

        private void RaiseModeChanged()
        {
            var changeEvent = ModeChanged;
            if (changeEvent == null)
            {
                return;
            }

            changeEvent(this, EventArgs.Empty);
        }
    }
}
