/*
 * Stop marker for the map. Every constructor chains to the dark-mode one, which sets ZIndex 3.
 * Each then fills in the location and image from raw values, from a Stop model or from a supplied
 * image.
 */
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Mapping
{
  public class StopMapPin : MapPin
  {
    public StopMapPin(bool isDarkMode)
      : base(isDarkMode)
    {
      ZIndex = 3;
    }

    public StopMapPin(string id, Position position, string title, string snippet, StopType stopType, bool isDarkMode) : this(isDarkMode)
    {
      Id = id;
      Location = position;
      Title = title;
      Snippet = snippet;
      Anchor = new Point(0.5, 1);
      // The image comes from the converter, chosen by stop type and the dark-mode flag.
      Image = StopTypeMapPinImageConverter.Convert(stopType, true, false, isDarkMode);
    }

    public StopMapPin(Stop stop, bool isDarkMode) : this(isDarkMode)
    {
      Id = stop.Id;
      // The Stop's position components are cast to double to build the map Position.
      Location = new Position((double)stop.Position.Lat, (double)stop.Position.Lng);
      Title = stop.StopId;
      Snippet = stop.Description;
      Anchor = new Point(0.5, 1);
      Image = StopTypeMapPinImageConverter.Convert(stop.ServiceType, true, false, isDarkMode);
    }

    /// <summary>
    /// Sets no Id, Title or Snippet, so those keep whatever the base gives them.
    /// </summary>
    public StopMapPin(Position location, ImageSource imageSource, bool isDarkMode) : this(isDarkMode)
    {
      Location = location;
      Anchor = new Point(0.5, 1);
      Image = imageSource;
    }
  }
}
