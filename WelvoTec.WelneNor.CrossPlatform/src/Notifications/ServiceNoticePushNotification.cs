/*
 * Service notice push notification. Its only constructor sets Alert and NoticeId, leaving Title,
 * CampaignId and Url at their defaults.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  [DataContract]
  public class ServiceNoticePushNotification : BasePushNotification
  {
    public ServiceNoticePushNotification(string alert, int noticeId)
    {
      Alert = alert;
      NoticeId = noticeId;
    }

    [DataMember]
    public override NotificationType NotificationType => NotificationType.ServiceNotice;
  }
}
