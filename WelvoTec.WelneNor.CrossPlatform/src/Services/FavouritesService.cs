/*
 * Keeps the user's favourites in the local Realm store and mirrors stop and service favourites to
 * the remote profile through the CaldarelApi client from the base class. Adding and removing call
 * the server first and change the local store only after that call returns. If the request fails,
 * local data stays as it was. Every write runs inside a repository transaction that is committed
 * before it is disposed. Placeholder flags are kept as a separate record per favourite type, keyed
 * by the type's numeric value.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Serilog;
using Xamarin.Forms;
using WelvoTec.CALDAREL.API.Client;
using WelvoTec.CALDAREL.API.Client.Models;
using Realms;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class FavouritesService : ServiceBase, IFavouritesService
    {
        readonly Repository _repository;
        readonly IFeatureUsedService _featureUsedService;

        public FavouritesService(ICaldarelApiFactory caldarelApiFactory, Repository repository, IFeatureUsedService featureUsedService) : base(caldarelApiFactory)
        {
            _repository = repository;
            _featureUsedService = featureUsedService;
        }

        /// <summary>
        /// Calls the repository on every access, so each read reflects what has been committed
        /// since.
        /// </summary>
        public IRealmCollection<Favourite> Favourites => _repository.All<Favourite>();

        public bool IsFavourite(string identifier)
        {
            // The comparison ignores case, so "ABC12" and "abc12" count as the same favourite.
            return Favourites.Any(f => string.Equals(f.Identifier, identifier, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<bool> AddFavourite(FavouriteType favouriteType, string identifier, string name, string description, double? lat, double? lng, int? vehicleType = null, string extraData = null)
        {
            // A duplicate add returns false without contacting the server or marking the feature
            // as used.
            if (IsFavourite(identifier))
            {
                return false;
            }

            // The feature is marked before the server call, so it counts as used even when the add
            // then fails.
            _featureUsedService.MarkAsUsed(Feature.FavouriteStop);

            try
            {
                // Stop and AdHoc share the stop endpoint. A type other than these and Services
                // skips the server and is stored only locally.
                if (favouriteType == FavouriteType.Stop || favouriteType == FavouriteType.AdHoc)
                {
                    await CaldarelApi.Profile.AddStopFavouriteAsync(identifier);
                }
                else if (favouriteType == FavouriteType.Services)
                {
                    await CaldarelApi.Profile.AddServiceFavouriteAsync(identifier);
                }

                using (var transaction = _repository.Transaction())
                {
                    _repository.Insert(new Favourite()
                    {
                        FavoutireType   = favouriteType,
                        Identifier      = identifier,
                        Name            = name,
                        Description     = description,
                        VehicleTypeId   = vehicleType,
                        Latitude        = lat,
                        Longitude       = lng,
                        ExtraData       = extraData
                    });
                    transaction.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // The error is rethrown after logging so the caller sees the failure.
                // RemoveFavourite and UpdateFavouriteLocation swallow theirs instead.
                throw;
            }
        }

        public async Task RemoveFavourite(FavouriteType favouriteType, string identifier)
        {
            if (!IsFavourite(identifier))
            {
                return;
            }

            try
            {
                if (favouriteType == FavouriteType.Stop || favouriteType == FavouriteType.AdHoc)
                {
                    await CaldarelApi.Profile.RemoveStopFavouriteAsync(identifier);
                }
                else if (favouriteType == FavouriteType.Services)
                {
                    await CaldarelApi.Profile.RemoveServiceFavouriteAsync(identifier);
                }

                // The record is looked up again after the awaited server call, and the null check
                // covers a record that has gone in the meantime.
                var fav = Favourites.FirstOrDefault(x => x.Identifier == identifier);
                if (fav != null)
                {
                    using (var transaction = _repository.Transaction())
                    {
                        _repository.Delete<Favourite>(fav.Id);
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers cannot tell a failed removal from a
                // successful one. If the server call threw, the local record stays.
                Log.Error(ex.Message);
            }
        }

        public void UpdateFavouriteLocation(string identifier, double lat, double lng)
        {
            // Only the stored coordinates change; nothing is sent to the server.
            if (!IsFavourite(identifier))
            {
                return;
            }

            try
            {
                var fav = Favourites.FirstOrDefault(x => x.Identifier == identifier);
                if (fav != null)
                {
                    using (var transaction = _repository.Transaction())
                    {
                        fav.Latitude = lat;
                        fav.Longitude = lng;
                        _repository.Update<Favourite>(fav);
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Re-sends a stop or AdHoc favourite to the server without touching local storage. Other
        /// types do nothing, and exceptions reach the caller.
        /// </summary>
        public async Task SyncFavouriteStop(FavouriteType favouriteType, string identifier)
        {
            if (favouriteType == FavouriteType.Stop || favouriteType == FavouriteType.AdHoc)
            {
                await CaldarelApi.Profile.AddStopFavouriteAsync(identifier);
            }
        }

        public void IncludePlaceholder(FavouriteType favouriteType, bool include)
        {
            using (var transaction = _repository.Transaction())
            {
                // The key is the enum's numeric value, so each favourite type has at most one
                // placeholder record.
                var placeholder = _repository.Find<FavouritePlaceholder>((long) favouriteType);

                if (placeholder == null)
                {
                    // A new placeholder is inserted with the requested include value.
                    _repository.Insert(new FavouritePlaceholder(favouriteType) { Include = include });
                }
                else
                {
                    // The existing record is changed within the open transaction, so the commit
                    // records it without a separate update call.
                    placeholder.Include = include;
                }

                transaction.Commit();
            }
        }

        public bool ShouldIncludePlaceholder(FavouriteType favouriteType)
        {
            // A type with no stored placeholder gets a default record created and the answer true,
            // without reading that record's Include value. Later calls return the stored value.
            var placeholder = _repository.Find<FavouritePlaceholder>((long)favouriteType);
            if (placeholder == null)
            {
                // Create default entry for the placeholder
                using (var transaction = _repository.Transaction())
                {
                    _repository.Insert(new FavouritePlaceholder(favouriteType));
                    transaction.Commit();
                }
                return true;
            }
            return placeholder.Include;
        }
    }
}
