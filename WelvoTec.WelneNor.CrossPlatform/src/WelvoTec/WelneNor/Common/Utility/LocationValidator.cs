using System;
using System.Linq;
using Plugin.Geolocator.Abstractions;
using WelvoTec.WelneNor.Common.Domain.Location;

namespace WelvoTec.WelneNor.Common.Utility
{
    public static class LocationValidator
    {
        /// <summary>
        /// How far off a fix may be: its accuracy, and its distance from a path.
        /// </summary>
        private const double MaximumErrorMetres = 100;

        private const double MetresPerDegree = Math.PI * 6371000 / 180;

        public static bool Validate(Position position)
        {
            return position.Accuracy <= MaximumErrorMetres;
        }

        /// <summary>
        /// Whether the position lies near a segment of the encoded path.
        /// </summary>
        public static bool IsOnMapPath(Position position, string encodedMapPath)
        {
            var path = PolylineTranscoder.Decode(encodedMapPath);
            return path.Zip(path.Skip(path.Length > 1 ? 1 : 0), (a, b) => DistanceToSegmentMetres(position, a, b)).Any(d => d <= MaximumErrorMetres);
        }

        /// <summary>
        /// On a flat map in metres around the position, the distance to the nearest point of a-b.
        /// </summary>
        private static double DistanceToSegmentMetres(Position position, LatLngCommon a, LatLngCommon b)
        {
            var metresPerDegreeLng = MetresPerDegree * Math.Cos(position.Latitude * Math.PI / 180);
            double ax = (a.Lng - position.Longitude) * metresPerDegreeLng, ay = (a.Lat - position.Latitude) * MetresPerDegree;
            double dx = (b.Lng - a.Lng) * metresPerDegreeLng, dy = (b.Lat - a.Lat) * MetresPerDegree;
            var t = dx == 0 && dy == 0 ? 0 : Math.Max(0, Math.Min(1, -(ax * dx + ay * dy) / (dx * dx + dy * dy)));
            return Math.Sqrt(Math.Pow(ax + t * dx, 2) + Math.Pow(ay + t * dy, 2));
        }
    }
}
