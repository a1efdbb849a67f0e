/*
 * Stop alarm record holding a location, trigger radius, vehicle type, creation time and active
 * flag, with implicit conversions to and from the ActiveAlert model. After construction,
 * Deactivate and Reactivate are the only members that change its state.
 */
using System;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using WelvoTec.WelneNor.Data.Models;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Notifications
{
  public class StopAlarmNotification
  {
    /// <summary>
    /// Stamps creation with the current UTC time. The radius defaults to the GlobalSettings firing
    /// distance.
    /// </summary>
    public StopAlarmNotification(string id, LatLngCommon location, string locationName, VehicleType vehicleType, double radiusM = GlobalSettings.StopAlarm_MetersFromStopToFire, bool isActive = true)
    {
      Id = id;
      Location = location;
      LocationName = locationName;
      RadiusM = radiusM;
      VehicleType = vehicleType;
      CreatedAtUtc = DateTime.UtcNow;
      IsActive = isActive;
    }

    /// <summary>
    /// Keeps a supplied creation time, so converting from ActiveAlert preserves it.
    /// </summary>
    internal StopAlarmNotification(string id, LatLngCommon location, string locationName, VehicleType vehicleType, DateTime createdAtUtc, double radiusM = GlobalSettings.StopAlarm_MetersFromStopToFire, bool isActive = true)
    {
      Id = id;
      Location = location;
      LocationName = locationName;
      RadiusM = radiusM;
      VehicleType = vehicleType;
      CreatedAtUtc = createdAtUtc;
      IsActive = isActive;
    }

    public string Id { get; }
    public bool IsActive { get; private set; }

    public DateTime CreatedAtUtc { get; private set; }

    public LatLngCommon Location { get; }

    public string LocationName { get; }

    public double RadiusM { get; }

    public VehicleType VehicleType { get; }

    public void Deactivate()
    {
      if (IsActive)
        IsActive = false;
    }

    /// <summary>
    /// Restamps CreatedAtUtc even when the alarm was already active.
    /// </summary>
    public void Reactivate()
    {
      if (!IsActive)
        IsActive = true;

      CreatedAtUtc = DateTime.UtcNow;
    }

    /// <summary>
    /// Copies Location both whole and as Lat and Lng, and stores the vehicle type as its int value.
    /// A null Location throws here.
    /// </summary>
    public static implicit operator ActiveAlert(StopAlarmNotification r)
    {
      return new ActiveAlert()
      {
        Id = r.Id,
        Location = r.Location,
        Lat = r.Location.Lat,
        Lng = r.Location.Lng,
        LocationName = r.LocationName,
        Vehicle = (int)r.VehicleType,
        CreatedAtUtc = r.CreatedAtUtc,
        RadiusM = r.RadiusM,
        IsActive = r.IsActive
      };
    }

    /// <summary>
    /// Uses the stored Location when present and otherwise rebuilds it from Lat and Lng. It takes
    /// the UTC form of the stored time.
    /// </summary>
    public static implicit operator StopAlarmNotification(ActiveAlert r)
    {
      return new StopAlarmNotification(r.Id, r.Location ?? new LatLngCommon(r.Lat, r.Lng), r.LocationName, r.VehicleType, r.CreatedAtUtc.UtcDateTime, r.RadiusM, r.IsActive);
    }
  }
}
