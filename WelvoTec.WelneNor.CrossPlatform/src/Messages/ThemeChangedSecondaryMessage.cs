/*
 * Carries no data, under a MessageName distinct from ThemeChangedMessage's key.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class ThemeChangedSecondaryMessage
  {
    public const string MessageName = "ThemeChangedSecondaryMessage";

    public ThemeChangedSecondaryMessage()
    {
    }
  }
}
