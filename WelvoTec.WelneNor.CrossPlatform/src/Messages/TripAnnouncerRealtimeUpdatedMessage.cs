/*
 * Immutable snapshot of a realtime update for one stop on a trip: the trip and stop ids, the
 * stop's order, the adjustment state and a departure description. The constructor sets all of them
 * once, for subscribers keyed on MessageName.
 */
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Messages
{
  public class TripAnnouncerRealtimeUpdatedMessage
  {
    public const string MessageName = "TripAnnouncerRealtimeUpdatedMessage";

    public TripAnnouncerRealtimeUpdatedMessage(string tripId, string stopId, int stopOrder, TimetableAdjustmentState realtimeUpdate, string departureDescription)
    {
      TripId = tripId;
      StopId = stopId;
      StopOrder = stopOrder;
      RealtimeUpdate = realtimeUpdate;
      DepartureDescription = departureDescription;
    }

    public string TripId { get; }
    public string StopId { get; }
    public int StopOrder { get; }
    public TimetableAdjustmentState RealtimeUpdate { get; }
    public string DepartureDescription { get; }
  }
}
