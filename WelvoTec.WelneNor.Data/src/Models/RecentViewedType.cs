namespace WelvoTec.WelneNor.Data.Models
{
    public enum RecentViewedType
    {
        Journey,
        // A journey recorded when it is planned; shown as a recent journey.
        Plan = Journey,
        Trip
    }
}
