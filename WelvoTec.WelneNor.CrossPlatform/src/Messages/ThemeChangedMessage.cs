/*
 * Carries no data; its MessageName alone reaches subscribers.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class ThemeChangedMessage
  {
    public const string MessageName = "ThemeChangedMessage";

    public ThemeChangedMessage()
    {
    }
  }
}
