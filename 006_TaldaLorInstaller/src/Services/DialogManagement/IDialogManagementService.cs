/*
 * Declares how the installer shows dialog windows: alone, with an MVVM Light view model, or at
 * integer top and left offsets. It can also re-show the active dialog or hide one or all dialogs;
 * each show overload's alwaysVisible flag defaults to false.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace TaldaLor.Installer.Services.DialogManagement
{
    internal interface IDialogManagementService
    {
        void ShowDialog(ViewModelBase viewModel, Window dialog, bool alwaysVisible = false);

        void ShowDialog(Window dialog, int deltaTop, int detaLeft, bool alwaysVisible = false);

        void ShowDialog(Window dialog, bool alwaysVisible = false);

        void ShowActiveDialog();

        void HideDialog();

        void HideAllDialogs();
    }
}
