/*
 * Mutable message describing a stop alarm state change: the alarm source, the reason, the alarm
 * notification and any exception. Every property starts null or at its default.
 */
using System;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Notifications;

namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class StopAlarmStateChangedMessage
  {
    public static readonly string MessageName = "StateChanged";
    
    public IStopAlarm Source { get; set; }
    public StopAlarmStateChangedReason Reason { get; set; }
    public StopAlarmNotification Alarm { get; set; }
    public Exception ErrorDetails { get; set; }

    public StopAlarmStateChangedMessage()
    {
    }

    /// <summary>
    /// Aliases share values, so NearbyLocationDetected equals Triggered. An unset Reason is 0,
    /// which is Triggered, not None.
    /// </summary>
    public enum StopAlarmStateChangedReason
    {
      Triggered,
      SignalLost,
      ExcessiveRunTime,
      Resumed,
      Cancelled,
      None,
      NotSet = None,
      BackgroundTimeExceeded = ExcessiveRunTime,
      LocationSignalLost = SignalLost,
      NearbyLocationDetected = Triggered,
      ApplicationUserTouch = Cancelled
    }
  }
}
