/*
 * Three distinct notification kinds; ServiceNoticeUpdate and TextMessage are aliases equal to
 * ServiceNotice and Text.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
    public enum NotificationType
    {
        MarketResearch,
        ServiceNotice,
        Text,
        ServiceNoticeUpdate = ServiceNotice,
        TextMessage = Text
    }
}
