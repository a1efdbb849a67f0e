/*
 * Realm record of a saved favourite: its kind, identifier, name, description, and an optional
 * vehicle type and coordinates.
 */
using System;
using Realms;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.Data.Models
{
    public class Favourite : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public FavouriteType FavoutireType { get; set; }

        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int? VehicleTypeId { get; set; }

        /// <summary>
        /// A null VehicleTypeId gives a null VehicleType; any other int is cast unchecked.
        /// </summary>
        public VehicleType? VehicleType => (VehicleType?)VehicleTypeId;

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        /// <summary>
        /// Null unless both Latitude and Longitude are set.
        /// </summary>
        public LatLng Location => Latitude.HasValue && Longitude.HasValue ? new LatLng(Latitude, Longitude) : null;

        public string ExtraData { get; set; }
    }
}
