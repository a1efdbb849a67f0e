/*
 * Carries no data; its MessageName alone is what subscribers match on.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class PlanJourneySubmenuChangedMessage
  {
    public const string MessageName = "PlanJourneySubmenuChangedMessage";
    
    public PlanJourneySubmenuChangedMessage()
    {
    }
  }
}
