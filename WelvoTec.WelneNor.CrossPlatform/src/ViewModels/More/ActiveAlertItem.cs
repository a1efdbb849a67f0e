/*
 * Gives stop alerts and trip announcers one read-only shape. Each constructor fixes AlertType to
 * its source kind, keeps the source object as Alert, and copies the name and vehicle type once, so
 * later changes to the source are not reflected. FrequencyType is declared alongside but is not
 * used by these types.
 */
using ReactiveUI;
using System.Reactive;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public interface IActiveAlertItem
    {
        AlertType AlertType { get; }
        IActiveAlertAnnouncerBase Alert { get; }
        string Name {  get; }
        VehicleType VehicleType { get; }
    }

    /// <summary>
    /// One row of the active alerts list: a stop alarm, or the trip announcer.
    /// </summary>
    public class ActiveAlertItem : IActiveAlertItem
    {
        public AlertType AlertType { get; }
        public IActiveAlertAnnouncerBase Alert { get; }
        public string Name { get; }
        public VehicleType VehicleType { get; }

        /// <summary>
        /// A null argument fails at the first property read with a NullReferenceException.
        /// </summary>
        public ActiveAlertItem(ActiveAlert alert)
        {
            AlertType = AlertType.StopAlert;
            Alert = alert;
            Name = alert.LocationName;
            VehicleType = alert.VehicleType;
        }

        public ActiveAlertItem(ActiveAnnouncer announcer)
        {
            AlertType = AlertType.TripAnnouncer;
            Alert = announcer;
            Name = announcer.Name;
            // The cast reuses the numeric value of Vehicle as is, so a value with no matching
            // VehicleType member still passes through.
            VehicleType = (VehicleType)announcer.Vehicle;
        }
    }

    public enum AlertType
    {
        StopAlert,
        TripAnnouncer
    }

    public enum FrequencyType
    {
        Quick,
        Reasonable,
        Slow,
        Unusable
    }
}
