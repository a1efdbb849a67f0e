/*
 * Eleven realtime states; declaration order sets their integers, so inserting a member renumbers
 * the later ones.
 */
namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public enum RealTimeState
    {
        Arriving,
        Departing,
        Cancelled,
        Skipped,
        Enroute,
        Departed,
        New,
        Adjusted,
        Scheduled,
        NoRealTime,
        Unknown
    }
}
