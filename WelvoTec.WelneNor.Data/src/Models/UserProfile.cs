/*
 * Realm record of which service notifications a user wants. It holds a flag per weekday, a daily
 * from and to time, a minimum severity, and an optional market-research choice.
 */
using System;
using Realms;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// Notification preferences. AccountSettings reads and writes these by name.
    /// </summary>
    public class UserProfile : RealmObject
    {
        public bool? ReceiveMarketResearch { get; set; }

        public bool ReceiveServiceNotifications { get; set; }

        public int MinimumServiceNoticeSeverityId { get; set; }

        /// <summary>
        /// Severity is stored as its int id; the cast accepts any int.
        /// </summary>
        public ServiceNoticeSeverity MinimumServiceNoticeSeverity => (ServiceNoticeSeverity)MinimumServiceNoticeSeverityId;

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }

        public bool Sunday { get; set; }

        public int FromHour { get; set; }

        public int FromMinute { get; set; }

        public int ToHour { get; set; }

        public int ToMinute { get; set; }

        /// <summary>
        /// Today at FromHour:FromMinute.
        /// </summary>
        public DateTime From => DateTime.Today.AddHours(FromHour).AddMinutes(FromMinute);

        /// <summary>
        /// Like From, this is rebuilt from the current day on each read. AddHours rolls over, so
        /// ToHour 24 with ToMinute 0 gives tomorrow at 00:00.
        /// </summary>
        public DateTime To => DateTime.Today.AddHours(ToHour).AddMinutes(ToMinute);
    }
}
