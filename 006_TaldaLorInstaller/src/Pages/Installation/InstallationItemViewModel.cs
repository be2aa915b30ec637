/*
 * Defines the four status symbols and a row view model whose symbol, status key and version notify
 * bindings through MvvmLight's Set when they change.
 */
namespace TaldaLor.Installer.Pages.Installation
{
    using GalaSoft.MvvmLight;

    public enum EInstallationSymbols
    {
        Searching,
        Succeeded,
        Failed,
        Running
    }

    /// <summary>
    /// One status row of the installation page; symbol, status and version change in place.
    /// </summary>
    public class InstallationItemViewModel : ViewModelBase
    {
        private EInstallationSymbols imageType;
        private string statusKey;
        private string version;

        /// <summary>
        /// Writes the fields directly, so constructing a row raises no PropertyChanged.
        /// </summary>
        public InstallationItemViewModel(EInstallationSymbols symbol, string key, string status, string version)
        {
            this.imageType = symbol;
            this.Key = key;
            this.statusKey = status;
            this.version = version;
        }

        /// <summary>
        /// Fixed at construction; it is the only member that cannot change afterwards.
        /// </summary>
        public string Key { get; }

        public EInstallationSymbols ImageType
        {
            get { return this.imageType; }
            // Set returns without notifying when the new value equals the old one.
            set { this.Set(ref this.imageType, value); }
        }

        public string StatusKey
        {
            get { return this.statusKey; }
            set { this.Set(ref this.statusKey, value); }
        }

        public string Version
        {
            get { return this.version; }
            set { this.Set(ref this.version, value); }
        }
    }
}
