/*
 * Lets shared code read the current CultureInfo and set a new locale.
 */
using System.Globalization;

namespace WelvoTec.WelneNor.CrossPlatform.i18n
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
