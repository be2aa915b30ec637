/*
 * Holds the installer wizard's state: the current page, whether Next and Cancel are available, and
 * whether registration was already done. Each setter raises its event only when the value actually
 * differs. For a page change, BeforePageChange fires with the old page before the field is
 * updated, and PageChanged fires afterwards with the new page. Next walks a fixed order: Welcome,
 * Registration (skipped when already registered), ETS import, Installation, Finish. It does
 * nothing from Finish or any other page.
 */
using TaldaLor.Installer.Pages;
using TaldaLor.Installer.Utilities;
using System;

namespace TaldaLor.Installer.Services.Navigation
{
    internal class NavigationService : INavigationService
    {
        private EPageNames currentPage;

        private bool isNextAvailable;

        public event EventHandler<EPageNames> PageChanged;

        public event EventHandler<EPageNames> BeforePageChange;
        public event EventHandler<bool> IsNextAvailableChanged;
        public event EventHandler<bool> IsCancelEnabledChanged;

        public NavigationService()
        {
            this.currentPage = EPageNames.WELCOME;
            this.isNextAvailable = false;
            // Read returns default, here null, for a missing or unreadable file. An empty file
            // also deserializes to null. Only a parsable registration file counts as already
            // registered.
            if (JsonSerializer.Read<Model.RegistrationForm>(Constants.RegistrationData) != null)
            {
                this.IsAlreadyRegistered = true;
            }
            else
            {
                this.IsAlreadyRegistered = false;
            }
        }

        public EPageNames CurrentPage
        {
            get
            {
                return this.currentPage;
            }
            set
            {
                // Assigning the current page again raises neither event.
                if (value != this.currentPage)
                {
                    // Handlers of BeforePageChange still see the old page in CurrentPage, because
                    // the field is updated only after they run.
                    this.DoBeforePageChange(this.currentPage);
                    this.currentPage = value;
                    this.DoPageChanged(this.currentPage);
                }
            }
        }

        private void DoBeforePageChange(EPageNames currentPage)
        {
            var handler = this.BeforePageChange;
            if (handler != null)
            {
                handler(this, currentPage);
            }
        }

        private void DoPageChanged(EPageNames newPage)
        {
            var handler = this.PageChanged;
            if (handler != null)
            {
                handler(this, newPage);
            }
        }

        public bool IsNextAvailable
        {
            get
            {
                return this.isNextAvailable;
            }
            set
            {
                if (value != this.isNextAvailable)
                {
                    this.isNextAvailable = value;
                    this.DoIsNextAvailableChanged(value);
                }
            }
        }

        private void DoIsNextAvailableChanged(bool isNextAvailable)
        {
            this.IsNextAvailableChanged?.Invoke(this, isNextAvailable);
        }

        /// <summary>
        /// Cancel starts out enabled, so the command can execute before anything touches this flag.
        /// </summary>
        private bool isCancelEnabled = true;
        public bool IsCancelEnabled
        {
            get
            {
                return this.isCancelEnabled;
            }
            set
            {
                if (this.isCancelEnabled != value)
                {
                    this.isCancelEnabled = value;
                    this.DoIsCancelEnabled(this.isCancelEnabled);
                }
            }
        }        

        private void DoIsCancelEnabled(bool isCancelEnabled)
        {
            this.IsCancelEnabledChanged?.Invoke(this, isCancelEnabled);
        }
         
        /// <summary>
        /// Set only once in the constructor here. Assigning it later raises no event, so
        /// MainViewModel.IsAlreadyRegister would not refresh.
        /// </summary>
        public bool IsAlreadyRegistered { get; set; }
    
        public void Next()
        {
            switch (this.CurrentPage)
            {
                case EPageNames.WELCOME:
                    // Example: when registrationData.json parsed at startup, Next from WELCOME
                    // goes to ETS_IMPORT; otherwise it goes to REGISTRATION.
                    this.CurrentPage = (IsAlreadyRegistered ? EPageNames.ETS_IMPORT : EPageNames.REGISTRATION);
                    break;
                case EPageNames.REGISTRATION:
                    this.CurrentPage = EPageNames.ETS_IMPORT;
                    break;
                case EPageNames.ETS_IMPORT:
                    this.CurrentPage = EPageNames.INSTALLATION;
                    break;
                case EPageNames.INSTALLATION:
                    this.CurrentPage = EPageNames.FINISH;
                    break;
                // FINISH, and any page not listed, stays where it is.
                default:
                    break;
            }
        }
    }
}
