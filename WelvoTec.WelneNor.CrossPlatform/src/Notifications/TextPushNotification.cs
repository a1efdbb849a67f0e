/*
 * Plain text push notification whose constructor sets only Alert. NotificationType is always Text.
 */
using System.Runtime.Serialization;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  [DataContract]
  public class TextPushNotification : BasePushNotification
  {
    public TextPushNotification(string alert)
    {
      Alert = alert;
    }

    [DataMember]
    public override NotificationType NotificationType => NotificationType.Text;
  }
}
