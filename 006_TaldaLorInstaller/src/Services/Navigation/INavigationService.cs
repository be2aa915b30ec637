/*
 * Declares installer page navigation: current page, next and cancel availability flags with change
 * events, and a parameterless Next.
 */
using TaldaLor.Installer.Pages;
using System;

namespace TaldaLor.Installer.Services.Navigation {

	internal interface INavigationService {

		event EventHandler<EPageNames> PageChanged;

		event EventHandler<EPageNames> BeforePageChange;

		event EventHandler<bool> IsNextAvailableChanged;

		event EventHandler<bool> IsCancelEnabledChanged;

		EPageNames CurrentPage { get; set; }

		bool IsNextAvailable { get; set; }

		/// <summary>
		/// Read-only, unlike the other flags, and has no change event.
		/// </summary>
		bool IsAlreadyRegistered { get; }

		bool IsCancelEnabled { get; set; }

		void Next();

	}
}
