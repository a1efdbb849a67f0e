/*
 * Carries a trip id, a reason and a description in a message whose values cannot change once
 * built, identified by the string in MessageName.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class TripAnnouncerStateChangedMessage
  {
    public const string MessageName = "TripAnnouncerStateChangedMessage";

    /// <summary>
    /// All values are fixed at construction; Description travels alongside the reason.
    /// </summary>
    public TripAnnouncerStateChangedMessage(string tripId, TripAnnouncerStateChangedReason reason, string description)
    {
      TripId = tripId;
      Reason = reason;
      Description = description;
    }

    public string TripId { get; }

    public TripAnnouncerStateChangedReason Reason { get; }

    public string Description { get; }

    public enum TripAnnouncerStateChangedReason
    {
      Paused,
      Resumed,
      Stopped,
      /// <summary>
      /// Shares the value of Paused, so a receiver cannot tell a lost location signal apart from a
      /// pause.
      /// </summary>
      LocationSignalLost = Paused
    }
  }
}
