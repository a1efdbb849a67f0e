/*
 * Answers, through separate queries, whether light mode or dark mode should be shown.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IThemeService
    {
        bool ShouldDisplayLightMode();

        bool ShouldDisplayDarkMode();
    }
}
