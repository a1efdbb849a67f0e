using System;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IAccountSettings
    {
        bool IsRegistered { get; }

        #region Registration

        string Username { get; set; }

        string Password { get; set; }

        /// <summary>
        /// Int tied to version of code for registration in app that the user has taken action on.
        /// </summary>
        int TermsAndConditionsVersion { get; set; }

        /// <summary>
        /// The date string tied to version the user has onboarded for.
        /// </summary>
        string OnboardedVersion { get; set; }

        /// <summary>
        /// The date string tied to the version the user has been prompted for location on.
        /// </summary>
        string PromptedForLocationVersion { get; set; }

        bool HasAccountSettings { get; }

        /// <summary>
        /// These flags are read-only, while the version strings above are settable.
        /// </summary>
        bool HasOnboarded { get; }

        bool HasBeenPromptedForLocation { get; }

        #endregion Registration

        #region PushNotifications

        string AccessToken { get; set; }

        string PushToken { get; set; }

        #endregion PushNotifications

        #region CommunicationPreferences

        // local ONLY
        int HomeScreen { get; set; }

        /// <summary>
        /// Stored as an int, like HomeScreen, not as an enum.
        /// </summary>
        int Theme { get; set; }

        bool HasSyncedFavouriteStops { get; set; }

        // server euquivilent, model setting, remote only
        bool ReceiveServiceNotifications { get; set; }

        /// <summary>
        /// Nullable, so null is a third state, distinct from an explicit false.
        /// </summary>
        bool? ReceiveMarketResearch { get; set; }

        /// <summary>
        /// Populated from CALDAREL, Mobile-BFF and PublicModels
        /// </summary>
        DateTime From { get; }

        /// <summary>
        /// Populated from CALDAREL, Mobile-BFF and PublicModels
        /// </summary>
        DateTime To { get; }

        /// <summary>
        /// Hour and minute are separate ints; 07:30 is stored as FromHour 7 and FromMinute 30, and
        /// ToHour and ToMinute follow the same pattern.
        /// </summary>
        int FromHour { get; set; }

        int FromMinute { get; set; }

        int ToHour { get; set; }

        int ToMinute { get; set; }

        /// <summary>
        /// One flag per weekday, each settable on its own.
        /// </summary>
        bool Monday { get; set; }

        bool Tuesday { get; set; }

        bool Wednesday { get; set; }

        bool Thursday { get; set; }

        bool Friday { get; set; }

        bool Saturday { get; set; }

        bool Sunday { get; set; }

        /// <summary>
        /// Populated from CALDAREL, Mobile-BFF and PublicModels
        /// </summary>
        int MinimumServiceNoticeSeverityId { get; set; }

        /// <summary>
        /// Populated from CALDAREL, Mobile-BFF and PublicModels equivalent
        /// </summary>
        ServiceNoticeSeverity MinimumServiceNoticeSeverity { get; }

        void SaveProfile(Profile profile);

        void Create(string username, string password);

        #endregion CommunicationPreferences
    }
}
