/*
 * Maps a service notice severity to its localised title from the app's string resources.
 */
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Converters
{
    /// <summary>
    /// The title of a service notice severity.
    /// </summary>
    public static class SeverityToLabelConverter
    {
        /// <summary>
        /// Every severity value not matched above gets the maintenance title.
        /// </summary>
        public static string Convert(ServiceNoticeSeverity severity) => severity switch
        {
            ServiceNoticeSeverity.Major => Strings.ServiceNoticeSeverity_Major_Title,
            ServiceNoticeSeverity.Minor => Strings.ServiceNoticeSeverity_Minor_Title,
            ServiceNoticeSeverity.Informative => Strings.ServiceNoticeSeverity_Informative_Title,
            _ => Strings.ServiceNoticeSeverity_Maintenance_Title
        };
    }
}
