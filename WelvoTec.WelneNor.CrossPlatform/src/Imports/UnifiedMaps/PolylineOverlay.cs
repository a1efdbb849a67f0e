using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// A line through its points in order; the map sees points added or removed later.
    /// </summary>
    public class PolylineOverlay : ObservableCollection<Position>, IPolylineOverlay
    {
        public MapRegion BoundingBox => Count == 0 ? null : MapRegion.FromPositions(this);

        public Color StrokeColor { get; set; }

        public float LineWidth { get; set; }
    }
}
