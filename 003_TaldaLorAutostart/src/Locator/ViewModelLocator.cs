/*
 * Makes MvvmLight's SimpleIoc default container the global service locator, then registers the
 * shared services and the three page view models in it. Each property resolves its view model
 * through ServiceLocator.Current, so XAML bindings get the container's instance.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using TaldaLor.Autostart.MainView;
using TaldaLor.Autostart.Pages.Documentation;
using TaldaLor.Autostart.Pages.Installation;
using TaldaLor.Installer.Services.DialogManagement;
using TaldaLor.Installer.Services.MessageDialog;
using TaldaLor.Autostart.Services.Localization;

namespace TaldaLor.Autostart.Locator
{
    public class ViewModelLocator
    {
        /// <summary>
        /// The locator provider must be set first, because the properties below resolve through
        /// ServiceLocator.Current.
        /// </summary>
        public ViewModelLocator()
        {
            // Initialize ServiceLocatorProvider (MvvmLight)
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Initialize services
            InitializeServices();

            // Initialize view-models
            InitializeViewModels();
        }

        private void InitializeViewModels()
        {
            var simpleIoc = SimpleIoc.Default;

            // Views
            simpleIoc.Register<MainViewModel>();
            simpleIoc.Register<DocumentationViewModel>();
            simpleIoc.Register<InstallationViewModel>();
        }

        /// <summary>
        /// Services are registered here because the view-model constructors fetch
        /// LocalizationService and IMessageDialogService from SimpleIoc.Default when they are
        /// resolved.
        /// </summary>
        private void InitializeServices()
        {

            // Shared services
            var simpleIoc = SimpleIoc.Default;

            // createInstanceImmediately builds the LocalizationService now, during locator
            // construction, instead of on its first request.
            simpleIoc.Register<LocalizationService>(createInstanceImmediately: true);
            simpleIoc.Register<IDialogManagementService, DialogManagementService>();
            simpleIoc.Register<IMessageDialogService, MessageDialogService>();
        }

        #region MainView

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        #endregion


        #region "Pages"

        public DocumentationViewModel Documentation
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DocumentationViewModel>();
            }
        }

        public InstallationViewModel Installation
        {
            get
            {
                return ServiceLocator.Current.GetInstance<InstallationViewModel>();
            }
        }

            #endregion

        }
}
