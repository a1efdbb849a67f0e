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

        // Before registration there is no stored setting to read, so the OS theme is followed.
        int Theme => _accountSettings.HasAccountSettings ? _accountSettings.Theme : (int)OSAppTheme.Unspecified;

        public bool ShouldDisplayLightMode()
        {
            return Theme == (int)OSAppTheme.Light
                || (Theme != (int)OSAppTheme.Dark && Application.Current?.RequestedTheme != OSAppTheme.Dark);
        }

        public bool ShouldDisplayDarkMode()
        {
            return Theme == (int)OSAppTheme.Dark
                || (Theme != (int)OSAppTheme.Light && Application.Current?.RequestedTheme == OSAppTheme.Dark);
        }
    }
}
