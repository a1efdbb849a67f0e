using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IStopAlarm
    {
        /// <summary>
        /// The cancellation token has no default here, so callers must always pass one.
        /// </summary>
        Task<bool> Add(StopAlarmNotification alarm, CancellationToken cancellationToken);

        /// <summary>
        /// Pausing takes a reason, but ResumeOnError takes only the id.
        /// </summary>
        void PauseOnError(string id, StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason);

        void ResumeOnError(string id);

        /// <summary>
        ///     Turns off the alarm and clears it from the alert table.
        /// </summary>
        /// <param name="alarm"></param>
        void Cancel(StopAlarmNotification alarm, StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason = StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled);

        /// <summary>
        ///     Turns off the alarm and clears it from the alert table.
        /// </summary>
        /// <param name="alarm"></param>
        void Cancel(string id, StopAlarmStateChangedMessage.StopAlarmStateChangedReason reason = StopAlarmStateChangedMessage.StopAlarmStateChangedReason.Cancelled);

        /// <summary>
        ///     Called by the thread when it is time to play the sound.
        /// </summary>
        /// <param name="alarm"></param>
        void Trigger(StopAlarmNotification alarm);

        /// <summary>
        ///     Called by the thread when it is time to play the sound.
        /// </summary>
        /// <param name="alarm"></param>
        void Trigger(string id);

        bool HasActive { get; }

        /// <summary>
        /// This is a read-only observable view: callers can watch changes but must use Add and
        /// Cancel to change the set.
        /// </summary>
        ReadOnlyObservableCollection<StopAlarmNotification> Alarms { get; }
    }
}
