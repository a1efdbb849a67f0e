using ReactiveUI;
using System.Reactive;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    /// <summary>
    /// Alert is typed to the shared base interface, so AlertType tells which kind of alert an item
    /// holds.
    /// </summary>
    public interface IActiveAlertItem
    {
        AlertType AlertType { get; }
        IActiveAlertAnnouncerBase Alert { get; }
        string Name {  get; }
        VehicleType VehicleType { get; }
    }

    public enum AlertType
    {
        StopAlert,
        TripAnnouncer
    }

    /// <summary>
    /// Members are ordered from Quick to Unusable.
    /// </summary>
    public enum FrequencyType
    {
        Quick,
        Reasonable,
        Slow,
        Unusable
    }
}
