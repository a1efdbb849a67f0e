/*
 * Carries the favourite view model that was deleted. The item is fixed at construction, and
 * MessageName is the key subscribers match on.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class FavouriteItemDeletedMessage
  {
    public const string MessageName = "FavouriteItemDeletedMessage";

    public FavouriteItemDeletedMessage(FavouriteItemViewModel favouriteItem)
    {
      FavouriteItem = favouriteItem;
    }

    public FavouriteItemViewModel FavouriteItem { get; }
  }
}
