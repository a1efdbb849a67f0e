/*
 * Polyline overlay that is itself a sequence of positions, grown one point at a time through Add,
 * with a bounding box, stroke colour and line width.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public interface IPolylineOverlay : IMapOverlay, IEnumerable<Position>
    {
        MapRegion BoundingBox { get; }

        Color StrokeColor { get; }

        float LineWidth { get; }

        void Add(Position item);
    }
}
