/*
 * Trip announcer state with two-way implicit conversion to the ActiveAnnouncer model. Each
 * conversion builds a new object, so later changes to one side do not reach the other.
 */
using System;
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  public class TripAnnouncerNotification
  {
    public string TripId { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public bool IsAnnouncing { get; set; }
    public string Name { get; set; }
    public string MapPath { get; set; }

    public string RouteName { get; set; }
    public string RouteLineId { get; set; }

    /// <summary>
    /// TripId becomes the model's Id, and the other fields copy across by name.
    /// </summary>
    public static implicit operator ActiveAnnouncer(TripAnnouncerNotification r)
    {
      return new ActiveAnnouncer
      {
        Id = r.TripId,
        CreatedAtUtc = r.CreatedAtUtc,
        IsAnnouncing = r.IsAnnouncing,
        Name = r.Name,
        MapPath = r.MapPath,
        RouteName = r.RouteName,
        RouteLineId = r.RouteLineId
      };
    }

    /// <summary>
    /// The model's CreatedAtUtc is read through UtcDateTime, which gives back a UTC time.
    /// </summary>
    public static implicit operator TripAnnouncerNotification(ActiveAnnouncer r)
    {
      return new TripAnnouncerNotification
      {
        TripId = r.Id,
        CreatedAtUtc = r.CreatedAtUtc.UtcDateTime,
        IsAnnouncing = r.IsAnnouncing,
        Name = r.Name,
        MapPath = r.MapPath,
        RouteName = r.RouteName,
        RouteLineId = r.RouteLineId
      };
    }
  }
}
