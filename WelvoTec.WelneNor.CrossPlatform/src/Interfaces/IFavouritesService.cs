/*
 * Favourites store exposed as a Realm collection; add, remove and sync calls are asynchronous,
 * while the favourite check, location update and placeholder settings are synchronous.
 */
using System.Threading.Tasks;
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IFavouritesService
    {
        Realms.IRealmCollection<Favourite> Favourites { get; }

        bool IsFavourite(string identifier);

        /// <summary>
        /// Latitude and longitude are nullable, so a favourite can be added without a location; the
        /// result comes back as a bool.
        /// </summary>
        Task<bool> AddFavourite(
            FavouriteType favouriteType,
            string identifier,
            string name,
            string description,
            double? lat,
            double? lng,
            int? vehicleType = default,
            string extraData = null);

        Task RemoveFavourite(FavouriteType favouriteType, string identifier);

        void UpdateFavouriteLocation(string identifier, double lat, double lng);

        Task SyncFavouriteStop(FavouriteType favouriteType, string identifier);

        /// <summary>
        /// Placeholder inclusion is set for each favourite type and read back through
        /// ShouldIncludePlaceholder.
        /// </summary>
        void IncludePlaceholder(FavouriteType favouriteType, bool include);

        bool ShouldIncludePlaceholder(FavouriteType favouriteType);
    }
}
