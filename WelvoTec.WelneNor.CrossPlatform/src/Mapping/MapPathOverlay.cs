/*
 * Map polyline built from an encoded path string, from LatLngCommon points or from Positions. The
 * first two constructors convert their input and chain to the Position one. That one chains to the
 * parameterless constructor for the line width, then sets the color and adds the points in the
 * given order.
 */
using System.Linq;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Mapping
{
  public class MapPathOverlay : PolylineOverlay
  {
    /// <summary>
    /// Evaluated once when the type initializes: 15 on Android and 3 on every other platform.
    /// </summary>
    public static readonly int DefaultLineWidth = Device.RuntimePlatform == "Android" ? 15 : 3;

    public MapPathOverlay()
    {
      LineWidth = DefaultLineWidth;
    }

    public MapPathOverlay(Color color, string path)
      : this(color, PolylineTranscoder.Decode(path))
    {
    }

    public MapPathOverlay(Color color, params LatLngCommon[] latLngs)
      : this(color, latLngs.Select(l => l.ToPosition()).ToArray())
    {
    }

    public MapPathOverlay(Color color, params Position[] positions)
      : this()
    {
      StrokeColor = color;
      positions.ForEach(Add);
    }
  }
}
