/*
 * Message naming, by Id, which announcer or stop alert changed and why. MessageName is its key
 * and, unlike most sibling messages, is a static readonly field rather than a const.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class AnnouncersActiveChangedMessage
  {
    public static readonly string MessageName = "AnnouncersChanged";

    public AnnouncersActiveChangedMessage() {}

    public string Id { get; set; }

    public AnnouncersStateChangeReason Reason { get; set; }

    public enum AnnouncersStateChangeReason
    {
      AnnouncerActivated,
      StopAlertActivated,
      StopAlertDeactivated,
      AnnouncerDeactived
    }
  }
}
