/*
 * Realm record of a stop alarm, found by its string Id. It holds where to alert and within RadiusM
 * metres, the vehicle type as an int, when it was created, and whether it is active.
 */
using System;
using Realms;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// A stop alarm. Location is not stored; Lat and Lng are.
    /// </summary>
    public class ActiveAlert : RealmObject, IActiveAlertAnnouncerBase
    {
        [PrimaryKey]
        public string Id { get; set; }

        [Ignored]
        public LatLngCommon Location { get; set; }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public string LocationName { get; set; }

        public int Vehicle { get; set; }

        /// <summary>
        /// The cast accepts any stored int, including one that no VehicleType member names.
        /// </summary>
        public VehicleType VehicleType => (VehicleType)Vehicle;

        public DateTimeOffset CreatedAtUtc { get; set; }

        public double RadiusM { get; set; }

        public bool IsActive { get; set; }
    }
}
