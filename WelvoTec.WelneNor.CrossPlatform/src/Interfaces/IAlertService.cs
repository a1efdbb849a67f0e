/*
 * Keeps active stop alerts and trip announcers; alerts are removed one at a time by id, while
 * RemoveAnnouncer takes no argument.
 */
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IAlertService
    {
        void AddAlert(StopAlarmNotification alert);

        void AddAnnouncer(TripAnnouncerNotification trip, VehicleType vehicleType);

        IEnumerable<ActiveAlert> GetActiveAlerts();

        IEnumerable<ActiveAnnouncer> GetActiveAnnouncers();

        /// <summary>
        /// Returns alerts and announcers together through their shared base interface.
        /// </summary>
        IEnumerable<IActiveAlertAnnouncerBase> GetAllActiveAlertsAndAnnouncers();

        void RemoveAlert(string id);

        void RemoveAnnouncer();
    }
}
