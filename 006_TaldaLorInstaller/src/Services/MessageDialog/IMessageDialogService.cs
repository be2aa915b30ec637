/*
 * Declares the contract for showing and hiding installer message dialogs. It has one confirmation
 * variant and three message overloads. Each overload adds a labelled button paired with an Action
 * callback, up to three buttons. Every show method takes a screen-centring flag, plus optional
 * always-visible and description-format arguments.
 */
using TaldaLor.Installer.Controls;
using System;
using System.Windows;

namespace TaldaLor.Installer.Services.MessageDialog {

	internal interface IMessageDialogService {

		/// <summary>
		/// The confirmation variant takes no title, button texts or callbacks, only the dialog type
		/// and description.
		/// </summary>
		void ShowConfirmationDialog(DialogType dialogType, string description,
			bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

		void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText,
			Action leftButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

		void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction,
			string rightButtonText, Action rightButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

		void ShowMessageDialog(string dialogTitle, DialogType dialogType, string description, string leftButtonText, Action leftButtonAction,
			string rightButtonText, Action rightButtonAction, string thirdButtonText, Action thirdButtonAction, bool centerOfScreen, bool alwaysVisible = false, string[] descriptionFormatParams = null);

		/// <summary>
		/// Takes no arguments, unlike the show overloads above.
		/// </summary>
		void ShowCurrentMessageDialog();

		void HideMessageDialog();

	}
}
