/*
 * Shared data contract for push notifications, where only DataMember members serialize. Each
 * subclass fixes NotificationType through its get-only override, and subclass constructors fill
 * the shared fields.
 */
using System.Runtime.Serialization;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  [DataContract]
  public abstract class BasePushNotification
  {
    [DataMember]
    public abstract NotificationType NotificationType { get; }

    [DataMember]
    public string Alert { get; set; }

    [DataMember]
    public int NoticeId { get; set; }

    [DataMember]
    public string Title { get; set; }

    [DataMember]
    public int CampaignId { get; set; }

    [DataMember]
    public string Url { get; set; }
  }
}
