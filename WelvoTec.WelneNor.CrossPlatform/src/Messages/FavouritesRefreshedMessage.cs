/*
 * Signals one phase of a favourites refresh, started or finished. The status is set once at
 * construction, so each instance marks a single phase.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class FavouritesRefreshedMessage
  {
    public const string MessageName = "FavouritesRefreshedMessage";

    public FavouritesRefreshedMessage(FavouritesRefreshedStatus status)
    {
      Status = status;
    }

    public FavouritesRefreshedStatus Status { get; }

    public enum FavouritesRefreshedStatus
    {
      RefreshStarted,
      RefreshFinished
    }
  }
}
