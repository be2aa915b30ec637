/*
 * Offers two commands that open bundled CHM help files through the WinForms Help.ShowHelp call.
 * The quick-start file is fixed. The user manual is chosen by the current language code of the
 * LocalizationService that the constructor takes from SimpleIoc.
 */
using System.Windows.Forms;
using Common.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using TaldaLor.Autostart.Services.Localization;

namespace TaldaLor.Autostart.Pages.Documentation
{
    public class DocumentationViewModel : ViewModelBase
    {
        private static readonly ILog log = LogManager.GetLogger<DocumentationViewModel>();
        private LocalizationService localizationService;

        private RelayCommand openQuickStartCommand;
        private RelayCommand openUserManualCommand;

        public DocumentationViewModel()
        {
            // Requires LocalizationService to be registered in SimpleIoc.Default before this view
            // model is created.
            localizationService = SimpleIoc.Default.GetInstance<LocalizationService>();
        }

        public RelayCommand OpenQuickStartCommand
        {
            get
            {
                // The command is created on the first get and cached, so every later binding
                // receives the same instance.
                return openQuickStartCommand
                    ?? (openQuickStartCommand = new RelayCommand(() => OpenQuickStartAction()));
            }
        }
        private void OpenQuickStartAction()
        {
            Help.ShowHelp(null, @"Resources\Documents\quick_start.chm");
        }

        public RelayCommand OpenUserManualCommand
        {
            get
            {
                return openUserManualCommand
                    ?? (openUserManualCommand = new RelayCommand(() => OpenUserManualAction()));
            }
        }
        private void OpenUserManualAction()
        {
            // Only "en" and "de" have a manual file; any other language code falls through the
            // switch and nothing is opened.
            switch (localizationService.CurrentLanguageCode)
            {
                case "en":
                    Help.ShowHelp(null, @"Resources\Documents\documentation_en.chm");
                    break;
                case "de":
                    Help.ShowHelp(null, @"Resources\Documents\documentation_de.chm");
                    break;
            }
        }
    }
}
