using System.Runtime.Serialization;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  [DataContract]
  public class MarketResearchNotification : BasePushNotification
  {
    /// <summary>
    /// Leaves every member at its default value.
    /// </summary>
    public MarketResearchNotification()
    {
    }

    /// <summary>
    /// Assigns the CampaignId and Url declared in this class, plus the inherited Title and Alert.
    /// </summary>
    public MarketResearchNotification(int campaignId, string title, string alert, string url)
    {
      CampaignId = campaignId;
      Title = title;
      Alert = alert;
      Url = url;
    }

    [DataMember]
    public int CampaignId { get; set; }

    [DataMember]
    public string Url { get; set; }

    /// <summary>
    /// Always MarketResearch, whatever the other members hold.
    /// </summary>
    [DataMember]
    public override NotificationType NotificationType => NotificationType.MarketResearch;
  }
}
