using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    /// <summary>
    /// Decides the colour mode from the Theme setting; an unspecified setting follows the OS, and
    /// an unspecified OS theme counts as light, as in WelvotecFormsApp.UpdateTheme.
    /// </summary>
    public class ThemeService : IThemeService
    {
        readonly IAccountSettings _accountSettings;

        public ThemeService(IAccountSettings accountSettings)
        {
            _accountSettings = accountSettings;
        }

        public bool ShouldDisplayLightMode()
        {
            return _accountSettings.Theme == (int)OSAppTheme.Light
                || (_accountSettings.Theme != (int)OSAppTheme.Dark && Application.Current?.RequestedTheme != OSAppTheme.Dark);
        }

        public bool ShouldDisplayDarkMode()
        {
            return _accountSettings.Theme == (int)OSAppTheme.Dark
                || (_accountSettings.Theme != (int)OSAppTheme.Light && Application.Current?.RequestedTheme == OSAppTheme.Dark);
        }
    }
}
