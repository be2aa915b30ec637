/*
 * Declares how the autostart application shows, re-shows and hides message dialogs, with message
 * overloads taking one, two or three buttons, each given as a text plus an Action. Every show
 * method also takes a DialogType, a description and a centerOfScreen flag, and optionally
 * alwaysVisible (false by default) and descriptionFormatParams (null by default).
 */
using TaldaLor.Autostart.Controls;
using System;

namespace TaldaLor.Autostart.Services.MessageDialog
{
    internal interface IMessageDialogService
    {
        /// <summary>
        /// Unlike the message overloads, this one takes no title and no button texts or actions.
        /// </summary>
        void ShowConfirmationDialog(DialogType dialogType, string description, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

        void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

        void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

        void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, string thirdButtonText, Action thirdButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

        void ShowCurrentMessageDialog();

        void HideMessageDialog();
    }
}
