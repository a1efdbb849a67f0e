using System.Globalization;
using System.Threading;
using WelvoTec.WelneNor.CrossPlatform.i18n;

namespace WelvoTec.WelneNor.Droid.i18n
{
    /// <summary>
    /// Gives the device's language as a .NET culture, and sets the culture the app's threads use.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            // Android names locales with an underscore (en_AU); .NET with a hyphen (en-AU).
            var netLanguage = Java.Util.Locale.Default.ToString().Replace("_", "-");
            try
            {
                return new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                // A locale .NET does not know falls back to its language alone.
                return new CultureInfo(Java.Util.Locale.Default.Language);
            }
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
