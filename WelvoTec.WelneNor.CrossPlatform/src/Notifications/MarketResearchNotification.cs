/*
 * Market research push notification whose type is always MarketResearch. The parameterless
 * constructor leaves every inherited field at its default, and the other constructor fills all of
 * them except NoticeId.
 */
using System.Runtime.Serialization;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  [DataContract]
  public class MarketResearchNotification : BasePushNotification
  {
    public MarketResearchNotification()
    {
    }

    /// <summary>
    /// Assigns the inherited CampaignId, Title, Alert and Url.
    /// </summary>
    public MarketResearchNotification(int campaignId, string title, string alert, string url)
    {
      CampaignId = campaignId;
      Title = title;
      Alert = alert;
      Url = url;
    }

    [DataMember]
    public override NotificationType NotificationType => NotificationType.MarketResearch;
  }
}
