/*
 * Checks the installer's page sequence and its version comparison. The navigation test keeps the
 * current registration file at Constants.RegistrationData, then writes or deletes that file for
 * its case. Afterwards it restores the saved content, or deletes the file if none existed, so the
 * machine's registration state is left as it was.
 */
using System.Collections.Generic;
using System.IO;
using TaldaLor.Installer.Model;
using TaldaLor.Installer.Pages;
using TaldaLor.Installer.Services.Installation;
using TaldaLor.Installer.Services.Navigation;
using TaldaLor.Installer.Utilities;
using Xunit;

namespace TaldaLor.Installer.Tests
{
    public class InstallerTests
    {
        [Theory]
        [InlineData(false, new[] { EPageNames.REGISTRATION, EPageNames.ETS_IMPORT, EPageNames.INSTALLATION, EPageNames.FINISH })]
        [InlineData(true, new[] { EPageNames.ETS_IMPORT, EPageNames.INSTALLATION, EPageNames.FINISH })]
        public void NextSkipsRegistrationWhenTheRegistrationFileExists(bool registered, EPageNames[] expected)
        {
            // The test works on the real path, so it keeps the current content to write back in
            // the finally block.
            var path = Constants.RegistrationData;
            var saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                if (registered)
                {
                    JsonSerializer.Write(path, new RegistrationForm { Name = "n" });
                }
                else
                {
                    File.Delete(path);
                }

                var navigation = new NavigationService();
                var pages = new List<EPageNames>();
                navigation.PageChanged += (sender, page) => pages.Add(page);
                // Five Next calls against at most four pages show that calls past FINISH raise no
                // further PageChanged events.
                for (var i = 0; i < 5; i++)
                {
                    navigation.Next();
                }

                Assert.Equal(expected, pages);
            }
            finally
            {
                if (saved != null)
                {
                    File.WriteAllText(path, saved);
                }
                else
                {
                    File.Delete(path);
                }
            }
        }

        [Theory]
        [InlineData(null, "2.1.0", EInstallationStatus.NotInstalled)]
        [InlineData("2.0.9", "2.1.0", EInstallationStatus.InstalledOlderVersion)]
        [InlineData("2.1.0", "2.1.0", EInstallationStatus.InstalledSameVersion)]
        [InlineData("2.10.0", "2.9.0", EInstallationStatus.InstalledNewerVersion)]
        [InlineData("5.7.4", null, EInstallationStatus.InstalledSameVersion)]
        public void InstalledVersionIsComparedWithTheShippedSetup(string installed, string installer, EInstallationStatus expected)
        {
            // 2.10.0 against 2.9.0 counts as newer, so the version parts are compared as numbers,
            // not as text. A missing installed version means not installed, and a missing shipped
            // version counts as the same version.
            Assert.Equal(expected, InstallationService.CompareVersions(installed, installer));
        }
    }
}
