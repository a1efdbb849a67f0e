/*
 * Carries no data; receiving its MessageName is the whole signal.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class SiteAlertDismissedMessage
  {
    public const string MessageName = "SiteAlertDismissedMessage";

    public SiteAlertDismissedMessage()
    {
    }
  }
}
