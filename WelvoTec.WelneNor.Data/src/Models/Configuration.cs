/*
 * Realm record of the user's credentials and tokens, and of app-state markers. These are the
 * accepted terms version, the versions at onboarding and at the location prompt, home screen and
 * theme, and the favourite-stop sync flag.
 */
using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// Credentials and app state. AccountSettings reads and writes these by name.
    /// </summary>
    public class Configuration : RealmObject
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public int TermsAndConditionsVersion { get; set; }

        public string OnboardedVersion { get; set; }

        public string PromptedForLocationVersion { get; set; }

        public string AccessToken { get; set; }

        public string PushToken { get; set; }

        public int HomeScreen { get; set; }

        public int Theme { get; set; }

        public bool HasSyncedFavouriteStops { get; set; }
    }
}
