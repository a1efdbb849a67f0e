/*
 * Exposes account, app-state and notification settings backed by two repository records: the first
 * Configuration and the first UserProfile. Almost every property forwards to the same-named
 * property on one of those records through reflection, with the name supplied by CallerMemberName.
 * A missing record makes getters return defaults and setters do nothing. Create must run before
 * the Configuration-backed setters take effect. SaveProfile creates the UserProfile record when it
 * is absent and fills it from a server profile.
 */
using Realms;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.CALDAREL.API.Client.Models;
using System.Globalization;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class AccountSettings : IAccountSettings
    {
        private Repository _repository;
        private IPlatformInformation _platformInformation;

        /// <summary>
        /// Both backing records are looked up again on every access rather than cached, so a record
        /// inserted by Create or SaveProfile is seen on the next read. When several records exist,
        /// only the first one returned is used.
        /// </summary>
        private Configuration _config => _repository.Query<Configuration>().FirstOrDefault();

        private UserProfile UserProfile => _repository.Query<UserProfile>().FirstOrDefault();

        /// <summary>
        /// Create does not set TermsAndConditionsVersion, so this stays false until a version above
        /// 0 is stored.
        /// </summary>
        public bool IsRegistered => HasAccountSettings && TermsAndConditionsVersion > 0;

        public bool HasAccountSettings => _config != null;

        public bool HasOnboarded => !string.IsNullOrEmpty(OnboardedVersion);

        public bool HasBeenPromptedForLocation => !string.IsNullOrEmpty(PromptedForLocationVersion);

        public AccountSettings(Repository repository, IPlatformInformation platformInformation)
        {
            _repository = repository;
            _platformInformation = platformInformation;
        }

        /// <summary>
        /// Inserts the Configuration record that the credential and app-state properties below read
        /// and write.
        /// </summary>
        public void Create(string username, string password)
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.Insert(new Configuration
                {
                    Username = username,
                    Password = password,
                });
                transaction.Commit();
            }
        }

        /// <summary>
        /// Copies the server's notification preferences into the single UserProfile record,
        /// inserting a new one first when none exists. All assignments are committed together in
        /// the one transaction.
        /// </summary>
        public void SaveProfile(Profile profile)
        {
            using (var transaction = _repository.Transaction())
            {
                var settings = UserProfile;
                if (settings == null)
                {
                    settings = new UserProfile();
                    _repository.Insert(settings);
                }

                settings.ReceiveMarketResearch = profile.NotificationPreferences.ReceiveMarketResearch;
                // ReceivePushNotifications and MinSeverity are read with .Value, so a profile
                // lacking either throws InvalidOperationException before the commit is reached.
                // Missing days instead become false.
                settings.ReceiveServiceNotifications = profile.NotificationPreferences.ReceivePushNotifications.Value;
                settings.MinimumServiceNoticeSeverityId = (int)profile.NotificationPreferences.MinSeverity.Value;
                settings.Monday = profile.NotificationPreferences.DaysOfWeek.Monday.GetValueOrDefault();
                settings.Tuesday = profile.NotificationPreferences.DaysOfWeek.Tuesday.GetValueOrDefault();
                settings.Wednesday = profile.NotificationPreferences.DaysOfWeek.Wednesday.GetValueOrDefault();
                settings.Thursday = profile.NotificationPreferences.DaysOfWeek.Thursday.GetValueOrDefault();
                settings.Friday = profile.NotificationPreferences.DaysOfWeek.Friday.GetValueOrDefault();
                settings.Saturday = profile.NotificationPreferences.DaysOfWeek.Saturday.GetValueOrDefault();
                settings.Sunday = profile.NotificationPreferences.DaysOfWeek.Sunday.GetValueOrDefault();

                // The time must match hh:mm:ss exactly; for example, "22:15:00" gives FromHour 22
                // and FromMinute 15. A null or differently shaped string fails the parse and
                // leaves the stored hour and minute as they were.
                if (TimeSpan.TryParseExact(profile.NotificationPreferences.FromProperty, @"hh\:mm\:ss", CultureInfo.InvariantCulture, out var fromTime))
                {
                    settings.FromHour = fromTime.Hours;
                    settings.FromMinute = fromTime.Minutes;
                }

                if (TimeSpan.TryParseExact(profile.NotificationPreferences.To, @"hh\:mm\:ss", CultureInfo.InvariantCulture, out var toTime))
                {
                    settings.ToHour = toTime.Hours;
                    settings.ToMinute = toTime.Minutes;
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Each property here maps by its own name onto a Configuration property of the same name.
        /// If one side is renamed without the other, the getter silently returns the default and
        /// the setter does nothing.
        /// </summary>
        public string Username
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public string Password
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public int TermsAndConditionsVersion
        {
            get => GetPropertyValue<int>(_config);
            set => SetPropertyValue(_config, value);
        }

        public string OnboardedVersion
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public string PromptedForLocationVersion
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public string AccessToken
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public string PushToken
        {
            get => GetPropertyValue<string>(_config);
            set => SetPropertyValue(_config, value);
        }

        public int HomeScreen
        {
            get => GetPropertyValue<int>(_config);
            set => SetPropertyValue(_config, value);
        }

        public int Theme
        {
            get => GetPropertyValue<int>(_config);
            set => SetPropertyValue(_config, value);
        }

        public bool HasSyncedFavouriteStops
        {
            get => GetPropertyValue<bool>(_config);
            set => SetPropertyValue(_config, value);
        }

        /// <summary>
        /// These notification properties map onto UserProfile instead, which exists only after
        /// SaveProfile has run at least once.
        /// </summary>
        public bool ReceiveServiceNotifications
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool? ReceiveMarketResearch
        {
            get => GetPropertyValue<bool?>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public int FromHour
        {
            get => GetPropertyValue<int>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public int FromMinute
        {
            get => GetPropertyValue<int>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public int ToHour
        {
            get => GetPropertyValue<int>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public int ToMinute
        {
            get => GetPropertyValue<int>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Monday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Tuesday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Wednesday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Thursday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Friday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Saturday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public bool Sunday
        {
            get => GetPropertyValue<bool>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        public int MinimumServiceNoticeSeverityId
        {
            get => GetPropertyValue<int>(UserProfile);
            set => SetPropertyValue(UserProfile, value);
        }

        /// <summary>
        /// These read-only values come from UserProfile properties of the same names. SaveProfile
        /// does not write them, and MinimumServiceNoticeSeverity is what SyncProfileToServerAsync
        /// sends as MinSeverity.
        /// </summary>
        public DateTime From => GetPropertyValue<DateTime>(UserProfile);

        public DateTime To => GetPropertyValue<DateTime>(UserProfile);

        public ServiceNoticeSeverity MinimumServiceNoticeSeverity => GetPropertyValue<ServiceNoticeSeverity>(UserProfile);


        /// <summary>
        /// With a null owner or no matching property, or a stored null, this yields default(T).
        /// </summary>
        private T GetPropertyValue<T>(object owner, [CallerMemberName] string propertyName = "")
        {
            // Only properties declared directly on the owner's runtime type are searched, not
            // inherited ones. A stored value of an incompatible type makes the cast throw
            // InvalidCastException.
            var property = owner?.GetType().GetTypeInfo().DeclaredProperties.FirstOrDefault(p => p.Name == propertyName);
            var value = property?.GetValue(owner);
            return value == null ? default(T) : (T)value;
        }

        private void SetPropertyValue<T>(object owner, T value, [CallerMemberName] string propertyName = "")
        {
            // Each write opens and commits its own transaction, even when owner is null or no
            // property matches. Setting several properties therefore makes several separate
            // commits.
            using (var transaction = _repository.Transaction())
            {
                var property = owner?.GetType().GetTypeInfo().DeclaredProperties.FirstOrDefault(p => p.Name == propertyName);
                property?.SetValue(owner, value);
                transaction.Commit();
            }
        }
    }
}
