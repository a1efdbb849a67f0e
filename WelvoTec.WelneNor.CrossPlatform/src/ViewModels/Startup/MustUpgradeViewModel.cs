/*
 * Backs the screen shown when the app cannot continue without an upgrade. Each time the page
 * becomes visible, it refreshes the upgrade settings from the version service. It then shows
 * either an upgrade alert that opens the app store, or a generic restart alert when no upgrade is
 * required.
 */
using System;
using Xamvvm;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.Common.Interfaces;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public class MustUpgradeViewModel : BaseRxViewModel
    {
        private readonly IPlatformInformation _platformInformation;
        private readonly IAppSettingsService _appSettings;
        private readonly IUserDialogService _userDialogService;
        private readonly IVersionService _versionService;

        public override string AnalyticsTitle => "Must Upgrade";

        public MustUpgradeViewModel(
            IPlatformInformation platformInformation,
            IAppSettingsService appSettings,
            IUserDialogService userDialogService,
            IVersionService versionService
        )
        {
            Title = Strings.PageTitle_Register;

            _platformInformation = platformInformation;
            _appSettings = appSettings;
            _userDialogService = userDialogService;
            _versionService = versionService;
        }

        /// <summary>
        /// Declared async void, so the caller does not wait for the refresh; the alert appears once
        /// the refresh completes, and it appears again each time the page becomes visible.
        /// </summary>
        public override async void VisibilityChanged(bool isVisible)
        {
            base.VisibilityChanged(isVisible);

            if (isVisible)
            {
                await _versionService.RefreshAppUpgradeSettingsAsync();

                // If the refreshed settings no longer require an upgrade, the user is asked to
                // restart instead.
                if (_appSettings.UpgradeRequired)
                    ShowMustUpgradeMessage();
                else
                    ShowPleaseRestartMessage();
            }
        }

        /// <summary>
        /// Uses the upgrade message held in the app settings and gives the alert OpenAppStore as
        /// its action, with the upgrade label.
        /// </summary>
        public void ShowMustUpgradeMessage()
        {
            _userDialogService.ShowAlert(
                Strings.Prompt_PleaseUpgrade_Title,
                _appSettings.UpgradeMessage,
                _platformInformation.OpenAppStore,
                Strings.Prompt_Upgrade_Title
            );
        }

        /// <summary>
        /// Passes no action and no button label, so nothing is attached to closing this alert.
        /// </summary>
        public void ShowPleaseRestartMessage()
        {
            _userDialogService.ShowAlert(
                Strings.Prompt_PleaseRestart_Title,
                "An error has occurred. Please restart WelneNor to continue.",
                null,
                null
            );
        }
    }
}
