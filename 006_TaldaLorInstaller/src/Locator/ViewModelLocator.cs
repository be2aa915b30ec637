/*
 * Wires the MvvmLight SimpleIoc container. It sets it as the CommonServiceLocator provider,
 * registers the service implementations, and then registers the wizard's view models. The view
 * bindings read the properties, and each one resolves its view model from the same container. As a
 * result, every page and the main window share the service instances the container holds.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using TaldaLor.Common.Services.MailService;
using TaldaLor.Installer.About;
using TaldaLor.Installer.MainView;
using TaldaLor.Installer.Pages.EtsImport;
using TaldaLor.Installer.Pages.Finish;
using TaldaLor.Installer.Pages.Installation;
using TaldaLor.Installer.Pages.Registration;
using TaldaLor.Installer.Pages.Welcome;
using TaldaLor.Installer.Services.DialogManagement;
using TaldaLor.Installer.Services.Installation;
using TaldaLor.Installer.Services.MessageDialog;
using TaldaLor.Installer.Services.Navigation;

namespace TaldaLor.Installer.Locator
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // The property getters below go through ServiceLocator.Current. Without this provider
            // they would not reach the SimpleIoc.Default registrations.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            // Services are registered before any view model, because MainViewModel's constructor
            // pulls its services from SimpleIoc.Default and needs them to be present.
            InitializeService();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<EtsImportViewModel>();
            SimpleIoc.Default.Register<WelcomeViewModel>();
            // Passing true makes SimpleIoc create this instance during registration instead of on
            // first request. That is another reason the services must already be registered at
            // this point.
            SimpleIoc.Default.Register<InstallationViewModel>(true);
            SimpleIoc.Default.Register<FinishViewModel>();
            SimpleIoc.Default.Register<AboutViewModel>();
            SimpleIoc.Default.Register<RegistrationViewModel>(true);
        }

        /// <summary>
        /// Maps each service interface to its implementation. SimpleIoc builds the implementation
        /// on first request and returns that same cached instance afterwards.
        /// </summary>
        private void InitializeService()
        {
            var simpleIoc = SimpleIoc.Default;
            simpleIoc.Register<IDialogManagementService, DialogManagementService>();
            simpleIoc.Register<IMessageDialogService, MessageDialogService>();
            simpleIoc.Register<IInstallationService, InstallationService>();
            simpleIoc.Register<INavigationService, NavigationService>();
            simpleIoc.Register<IMailService, MailService>();
        }

        /// <summary>
        /// SimpleIoc's GetInstance returns one cached default instance per type. So repeated reads
        /// of these properties give the same view model, not a new one.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public EtsImportViewModel EtsImportPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<EtsImportViewModel>();
            }
        }

        public WelcomeViewModel WelcomePage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WelcomeViewModel>();
            }
        }

        public InstallationViewModel InstallationPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<InstallationViewModel>();
            }
        }

        public FinishViewModel FinishPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FinishViewModel>();
            }
        }

        public AboutViewModel About
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }

        public RegistrationViewModel Registration
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RegistrationViewModel>();
            }
        }

        public static void Cleanup()
        {
        }
    }
}
