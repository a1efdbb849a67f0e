/*
 * Keeps the locally stored stop alarms and trip announcer in the repository. Alarms are keyed by
 * id and any number can exist; adding one with a known id replaces the stored record. Only one
 * announcer is kept, because adding a new one clears all announcers before inserting. The read
 * methods filter stored records by their own flags and return deferred sequences, and the combined
 * query merges both kinds under their shared interface.
 */
using Realms;
using System.Collections.Generic;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class AlertService : IAlertService
    {
        private readonly Repository _repository;

        public AlertService(Repository repository)
        {
            _repository = repository;
        }
        public void AddAlert(StopAlarmNotification alert)
        {
            using (var transaction = _repository.Transaction())
            {
                // Both branches convert the notification with its explicit cast and store the
                // vehicle type as its int value; they differ only in whether an old record is
                // deleted first.
                var existing = _repository.Find<ActiveAlert>(alert.Id);
                if (existing == null)
                {
                    existing = (ActiveAlert)alert;
                    existing.Vehicle = (int)alert.VehicleType;
                    _repository.Insert(existing);
                }
                else
                {
                    // The stored alarm is replaced so it takes the new values.
                    _repository.Delete<ActiveAlert>(alert.Id);
                    existing = (ActiveAlert)alert;
                    existing.Vehicle = (int)alert.VehicleType;
                    _repository.Insert(existing);
                }
                transaction.Commit();
            }
        }

        public void AddAnnouncer(TripAnnouncerNotification trip, VehicleType vehicleType)
        {
            using (var transaction = _repository.Transaction())
            {
                // Clearing first keeps at most one announcer stored, whichever trip it belonged
                // to.
                _repository.DeleteAll<ActiveAnnouncer>();
                var announcer = (ActiveAnnouncer)trip;
                announcer.Vehicle = (int)vehicleType;
                _repository.Insert(announcer);
                transaction.Commit();
            }
        }

        public IEnumerable<ActiveAlert> GetActiveAlerts()
        {
            return _repository.All<ActiveAlert>().Where(alert => alert.IsValid && alert.IsActive);
        }


        public IEnumerable<ActiveAnnouncer> GetActiveAnnouncers()
        {
            return _repository.All<ActiveAnnouncer>().Where(alert => alert.IsAnnouncing);
        }

        public IEnumerable<IActiveAlertAnnouncerBase> GetAllActiveAlertsAndAnnouncers()
        {
            // Union joins the two filtered queries and drops duplicates by default equality.
            // Nothing is read until the result is enumerated.
            return GetActiveAlerts().Select(alert => alert as IActiveAlertAnnouncerBase).Union(GetActiveAnnouncers().Select(alert => alert as IActiveAlertAnnouncerBase));
          
        }

        public void RemoveAlert(string id)
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.Delete<ActiveAlert>(id);
                transaction.Commit();
            }
        }

        public void RemoveAnnouncer()
        {
            using (var transaction = _repository.Transaction())
            {
                _repository.DeleteAll<ActiveAnnouncer>();
                transaction.Commit();
            }
        }
    }
}
