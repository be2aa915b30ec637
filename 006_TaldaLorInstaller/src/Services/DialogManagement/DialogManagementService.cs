 /*
  * Tracks open dialog windows on a stack whose top is the most recent. ShowDialog pushes a dialog
  * and shows it modally with the main window as owner; a dialog of the same type as the top one
  * replaces it. HideDialog pops and closes the top dialog, then redisplays the rest.
  * HideAllDialogs hides dialogs but leaves them stacked, so ShowActiveDialog can bring them back
  * bottom to top. Window calls go through the application dispatcher, and Dispose closes every
  * stacked dialog.
  */
 namespace TaldaLor.Installer.Services.DialogManagement {
     using System;
     using System.Collections.Generic;
     using System.Linq;
     using System.Windows;

     using global::Common.Logging;

     using GalaSoft.MvvmLight;

     internal class DialogManagementService : IDialogManagementService, IDisposable {
         #region Static Fields

         private static readonly ILog log = LogManager.GetLogger<DialogManagementService>();

         #endregion

         #region Fields

         private bool disposed;

         /// <summary>
         /// Entries stay here while hidden; only HideDialog and Dispose remove them.
         /// </summary>
         private Stack<WindowContainer> activeDialogs = new Stack<WindowContainer>();

         #endregion

         #region Public Methods and Operators

         public void ShowDialog(ViewModelBase viewModel, Window dialog, bool alwaysVisible = false) {
             // Set before showing so that bindings are live when the window appears.
             dialog.DataContext = viewModel;
             this.ShowDialog(dialog, alwaysVisible);
         }

         public void ShowDialog(Window dialog, int deltaTop, int detaLeft, bool alwaysVisible = false) {
             // Offsets are from the main window's current position, e.g. main Top 100 and deltaTop
             // 20 give Top 120, unless Show falls back to centering the dialog.
             dialog.Top = Application.Current.MainWindow.Top + deltaTop;
             dialog.Left = Application.Current.MainWindow.Left + detaLeft;
             this.ShowDialog(dialog, alwaysVisible);
         }

         public void ShowDialog(Window dialog, bool alwaysVisible = false) {
             if (this.activeDialogs.Any()) {
                 var prevDialog = this.activeDialogs.Peek();
                 if (prevDialog != null) {
                     // Exact runtime types are compared. HideDialog pops and closes the old dialog
                     // and re-shows the others before the new one is pushed.
                     if (prevDialog.Dialog.GetType() == dialog.GetType()) {
                         this.HideDialog();
                     }
                 }
             }

             var newActiveDialog = new WindowContainer { Dialog = dialog, IsAlwaysVisible = alwaysVisible };
             this.activeDialogs.Push(newActiveDialog);
             this.Show(dialog, alwaysVisible);
         }

         private void Show(Window dialog, bool alwaysVisible = false) {
             // If the main window is hidden and alwaysVisible is false, the dialog stays on the
             // stack without being shown until ShowActiveDialog runs.
             if (Application.Current.MainWindow.IsVisible || alwaysVisible) {
                 if (Application.Current.MainWindow.IsVisible
                         && !dialog.Equals(Application.Current.MainWindow)) {
                     dialog.Owner = Application.Current.MainWindow;
                     // Queued rather than invoked because ShowDialog blocks. The Windows check
                     // skips a dialog that was closed before the queued call ran.
                     Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                         if (Application.Current.Windows.OfType<Window>().Contains(dialog)) {
                             dialog.ShowDialog();
                         }
                     }));
                 } else {
                     dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                     // Invoke blocks the caller until this modal dialog closes.
                     Application.Current.Dispatcher.Invoke((Action)(() => dialog.ShowDialog()));
                 }
             }
         }

         public void ShowActiveDialog() {
             // A Stack enumerates top first, so Reverse re-shows the oldest dialog first and
             // leaves the newest on top.
             foreach (WindowContainer activeDialogContainer in this.activeDialogs.Reverse()) {
                 Application.Current.Dispatcher.Invoke((Action)(() => {
                     try {
                         if (activeDialogContainer != null) {
                             var dialog = activeDialogContainer.Dialog;
                             // Hidden first because WPF throws if ShowDialog is called on a window
                             // that is already visible. Any error is logged and the loop goes on.
                             dialog.Hide();
                             this.Show(dialog, activeDialogContainer.IsAlwaysVisible);
                         }
                     } catch (Exception ex) {
                         log.Error(ex);
                     }
                 }));
             }
         }

         public void HideDialog() {
             // An empty stack makes this a no-op.
             if (this.activeDialogs.Count() == 0) {
                 return;
             }

             var activeDialogContainer = this.activeDialogs.Pop();
             if (activeDialogContainer != null) {
                 Application.Current.Dispatcher.Invoke((Action)(() => activeDialogContainer.Dialog.Close()));
             }

             this.ShowActiveDialog();
         }

         /// <summary>
         /// Hide all dialogs but doesn't empty the dialog stack. In order make them visible use <see cref="DialogManagementService.ShowActiveDialog"/>
         /// </summary>
         public void HideAllDialogs() {
             // The stack is left unchanged.
             foreach (var dialogContainer in this.activeDialogs) {
                 Application.Current.Dispatcher.Invoke(
                     (Action)(() => {
                         try {
                             dialogContainer.Dialog.Hide();
                         } catch (Exception ex) {
                             log.Error(ex);
                         }
                     }));
             }
         }

         #endregion

         #region Public Methods and Operators

         public void Dispose() {
             this.Dispose(true);
             GC.SuppressFinalize(this);
         }

         #endregion

         #region Methods

         protected virtual void Dispose(bool disposing) {
             if (this.disposed) {
                 return;
             }

             if (disposing) {
                 while (this.activeDialogs.Any()) {
                     // Dialogs are closed in pop order, newest first.
                     this.activeDialogs.Pop().Dialog.Close();
                 }
             }

             // Set even when disposing is false, so any later call returns at once.
             this.disposed = true;
         }

         #endregion
    }
}
