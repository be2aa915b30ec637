/*
 * The constructor's PageChanged handler and RegisterCommand both write the navigation service's
 * IsNextAvailable. Arriving at the page sets it to false, and a completed save sets it to true.
 */
namespace TaldaLor.Installer.Pages.Registration
{
    using System.IO;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Ioc;
    using TaldaLor.Installer.Model;
    using TaldaLor.Installer.Services.Navigation;
    using TaldaLor.Installer.Utilities;

    /// <summary>
    /// Next stays closed on this page until the form is written to registrationData.json, whose
    /// presence skips the page on later runs.
    /// </summary>
    public class RegistrationViewModel : ViewModelBase
    {
        private readonly INavigationService navigation = SimpleIoc.Default.GetInstance<INavigationService>();

        private RelayCommand registerCommand;

        public RegistrationViewModel()
        {
            // The handler is attached in the constructor, so it only acts if this view model
            // exists before navigation reaches the page.
            this.navigation.PageChanged += (sender, page) =>
            {
                if (page == EPageNames.REGISTRATION)
                {
                    this.navigation.IsNextAvailable = false;
                }
            };
        }

        public RegistrationForm Form { get; } = new RegistrationForm();

        public RelayCommand RegisterCommand
        {
            get
            {
                return this.registerCommand ?? (this.registerCommand = new RelayCommand(() =>
                {
                    // CreateDirectory also creates missing parent folders and does nothing if the
                    // folder exists, so the write below does not fail for lack of the folder.
                    Directory.CreateDirectory(Constants.CommonAppDataFolder);
                    JsonSerializer.Write(Constants.RegistrationData, this.Form);
                    // Reached only if both steps above return normally; an exception leaves Next
                    // closed.
                    this.navigation.IsNextAvailable = true;
                }));
            }
        }
    }
}
