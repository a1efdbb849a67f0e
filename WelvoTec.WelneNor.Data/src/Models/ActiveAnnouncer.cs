/*
 * Realm record of a trip announcer: its name, route, line, vehicle as an int and MapPath, with
 * IsAnnouncing telling whether it is running.
 */
using System;
using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// A trip announcer, keyed by its trip id.
    /// </summary>
    public class ActiveAnnouncer : RealmObject, IActiveAlertAnnouncerBase
    {
        [PrimaryKey]
        public string Id { get; set; }

        public DateTimeOffset CreatedAtUtc { get; set; }

        public bool IsAnnouncing { get; set; }

        public string Name { get; set; }

        public string MapPath { get; set; }

        public string RouteName { get; set; }

        public string RouteLineId { get; set; }

        public int Vehicle { get; set; }
    }
}
