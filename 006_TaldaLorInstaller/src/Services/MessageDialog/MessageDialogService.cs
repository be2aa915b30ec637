/*
 * Shows message dialogs with one, two or three buttons. Each public Show method passes its button
 * texts and actions to Show as alternating pairs. Show builds a MessageDialogViewModel, formats
 * the description, and hands it with a new MessageDialogView to the dialog management service on
 * the application dispatcher. Showing the current dialog again and hiding it are passed on to that
 * same service, which holds the active dialog.
 */
namespace TaldaLor.Installer.Services.MessageDialog
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using TaldaLor.Installer.Controls;
    using TaldaLor.Installer.Services.DialogManagement;

    /// <summary>
    /// Shows a MessageDialogView through the dialog management service; each button runs its
    /// action. The window is made on the UI thread, as callers may be on a worker thread.
    /// </summary>
    internal class MessageDialogService : IMessageDialogService
    {
        /// <summary>
        /// Every show, reshow and hide goes through this service.
        /// </summary>
        private readonly IDialogManagementService dialogManagementService;

        public MessageDialogService(IDialogManagementService dialogManagementService)
        {
            this.dialogManagementService = dialogManagementService;
        }

        public void ShowConfirmationDialog(DialogType dialogType, string description, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null)
        {
            // The title is dialogType's member name, and the single Ok button only hides the
            // dialog. The cast is needed because a method group cannot be passed as object in the
            // params array.
            this.Show(dialogType.ToString(), dialogType, description, centerOfScreen, alwaysVisible, descriptionFormatParams, "Ok", (Action)this.HideMessageDialog);
        }

        public void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null)
        {
            this.Show(dialogTitle, dialogType, description, centerOfScreen, alwaysVisible, descriptionFormatParams, leftButtonText, leftButtonAction);
        }

        public void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null)
        {
            this.Show(dialogTitle, dialogType, description, centerOfScreen, alwaysVisible, descriptionFormatParams, leftButtonText, leftButtonAction, rightButtonText, rightButtonAction);
        }

        public void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, string thirdButtonText, Action thirdButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null)
        {
            this.Show(dialogTitle, dialogType, description, centerOfScreen, alwaysVisible, descriptionFormatParams, leftButtonText, leftButtonAction, rightButtonText, rightButtonAction, thirdButtonText, thirdButtonAction);
        }

        public void ShowCurrentMessageDialog()
        {
            this.dialogManagementService.ShowActiveDialog();
        }

        public void HideMessageDialog()
        {
            this.dialogManagementService.HideDialog();
        }

        /// <param name="buttons">Pairs of button text and action.</param>
        private void Show(string title, DialogType dialogType, string description, bool centerOfScreen, bool alwaysVisible, string[] descriptionFormatParams, params object[] buttons)
        {
            // The description is formatted only when parameters are given, so braces in a plain
            // description stay as they are; "Step {0} of {1}" with {"2","5"} becomes "Step 2 of
            // 5".
            var viewModel = new MessageDialogViewModel
            {
                Title = title,
                DialogType = dialogType,
                Description = descriptionFormatParams == null ? description : string.Format(description, descriptionFormatParams)
            };
            // The buttons array alternates text and action, so the loop steps by two and keeps
            // their order, left button first; an odd count throws on the missing action.
            for (var i = 0; i < buttons.Length; i += 2)
            {
                viewModel.Buttons.Add(new KeyValuePair<string, RelayCommand>((string)buttons[i], new RelayCommand((Action)buttons[i + 1])));
            }

            // Only window creation runs on the UI thread, and Invoke waits until the lambda,
            // ShowDialog included, has returned.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // When centerOfScreen is false, the window centres on its owner.
                var dialog = new MessageDialogView { WindowStartupLocation = centerOfScreen ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner };
                this.dialogManagementService.ShowDialog(viewModel, dialog, alwaysVisible);
            });
        }
    }

    public class MessageDialogViewModel : ViewModelBase
    {
        public string Title { get; set; }

        public DialogType DialogType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Show fills this before the view model reaches the window; each entry pairs a button text
        /// with its command.
        /// </summary>
        public List<KeyValuePair<string, RelayCommand>> Buttons { get; } = new List<KeyValuePair<string, RelayCommand>>();
    }
}
