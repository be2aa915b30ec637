/*
 * Tests that the configuration and filter repositories keep their values in files under
 * Constants.ConfigPath and recover them from a backup when the file is damaged. Each repository is
 * created anew to read back what an earlier instance wrote, so nothing held in memory decides the
 * result. Before any test runs, the data folder is moved to a fresh temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using TaldaLor.IP.Router.Common.Configuration;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Common.Model;
using Xunit;

namespace TaldaLor.IP.Router.Common.Tests
{
    public class ConfigurationAndFiltersTests
    {
        // Constants resolve their folders once from LocalApplicationData: XDG_DATA_HOME on Linux, if it exists.
        // Set when the test assembly loads, before any test (010's too) touches Constants.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseTemporaryDataHome() =>
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "taldalor011-" + Guid.NewGuid().ToString("N"))).FullName);

        [Fact]
        public void EveryKeyRoundTripsAndTheBackupReplacesADamagedFile()
        {
            // The first start writes a fresh file; defaults would stop at 008's hidden multicast address.
            new ConfigManager();
            // Setting each property on this instance writes it, since a separate instance reads
            // every value back below.
            var saved = new ConfigurationRepository
            {
                Language = "de", DeviceName = "Router 1", PhysicalAddress = "1.1.20", ZeroMQAddress = IPAddress.Parse("127.0.0.2"),
                BaudRate = 9600, ComPort = "COM3", UsbDevice = new UsbDevice { Name = "Stick", Path = "/dev/hid0" },
                IpAddress = IPAddress.Parse("127.0.0.3"), GroupAddressType = "Free", MulticastAddress = IPAddress.Parse("239.1.2.3"),
                IsNormalMode = false, SendMailOnConnectionLost = true, ConnectionLostEventMailAddress = "a@b.c"
            };
            // Version is set outside the initializer but is read back the same way.
            saved.Version = "any";

            var loaded = new ConfigurationRepository();
            Assert.True(loaded.HasConfiguration);
            Assert.Equal("any", loaded.Version);
            Assert.Equal(("de", "Router 1", "1.1.20", "127.0.0.2", 9600, "COM3"),
                (loaded.Language, loaded.DeviceName, loaded.PhysicalAddress, loaded.ZeroMQAddress.ToString(), loaded.BaudRate, loaded.ComPort));
            Assert.Equal(("Stick", "/dev/hid0", "127.0.0.3", "Free", "239.1.2.3"),
                (loaded.UsbDevice.Name, loaded.UsbDevice.Path, loaded.IpAddress.ToString(), loaded.GroupAddressType, loaded.MulticastAddress.ToString()));
            Assert.Equal((false, true, "a@b.c"), (loaded.IsNormalMode, loaded.SendMailOnConnectionLost, loaded.ConnectionLostEventMailAddress));
            // The first-run flag is written as the text True and read back as a bool.
            new ConfigManager().AddOrUpdateAppSetting(WellknowConfig.IsFirstRun, bool.TrueString);
            Assert.True(new ConfigurationRepository().IsFirstRun);

            // Cutting the config file to unclosed XML makes the next load fall back on the backup
            // made by the earlier writes.
            File.WriteAllText(Path.Combine(Constants.ConfigPath, Constants.ApplicationConfigFileName), "<configuration><appSettings>");
            var restored = new ConfigurationRepository();
            // The restored values are the ones last saved, so the backup held the full
            // configuration.
            Assert.Equal(("Router 1", "239.1.2.3"), (restored.DeviceName, restored.MulticastAddress.ToString()));
        }

        [Fact]
        public void FiltersRoundTripAndTheBackupReplacesADamagedFile()
        {
            // The backup folder is created before Save, so Save has a folder for its backup.
            Directory.CreateDirectory(Constants.ConfigBackupPath);
            new FiltersRepository
            {
                InputFilters = new List<FilterRule> { new FilterRule(new FilterRange(1, 2), new FilterRange(3, 4), new FilterRange(5, 6)) },
                OutputFilters = new List<FilterRule> { new FilterRule(new FilterRange(7, 8), new FilterRange(9, 10), new FilterRange(11, 12)) }
            }.Save();

            // The filters file is cut to an unclosed root element.
            File.WriteAllText(Path.Combine(Constants.ConfigPath, "filters_service.xml"), "<FiltersPersistanceWrapper>");
            // The first load must read the rules from the backup, and the second reads the file
            // that load put back; both must give the same rules.
            foreach (var attempt in new[] { "from backup", "restored file" })
            {
                var loaded = new FiltersRepository();
                loaded.Load();
                FilterRule input = loaded.InputFilters[0], output = loaded.OutputFilters[0];
                Assert.Equal((1, 2, 3, 4, 5, 6), (input.SrcRange.From, input.SrcRange.To, input.DestRange.From, input.DestRange.To, input.ServiceTypes.From, input.ServiceTypes.To));
                Assert.Equal((7, 12), (output.SrcRange.From, output.ServiceTypes.To));
            }
        }
    }
}
