/*
 * Code-behind of the message dialog window; it only loads its markup.
 */
namespace TaldaLor.Installer.Services.MessageDialog
{
    public partial class MessageDialogView
    {
        public MessageDialogView()
        {
            this.InitializeComponent();
        }
    }
}
