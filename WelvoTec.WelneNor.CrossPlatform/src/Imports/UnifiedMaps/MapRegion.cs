using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// A rectangle on the map: TopLeft holds the northern latitude and western longitude,
    /// BottomRight the southern latitude and eastern longitude.
    /// </summary>
    public class MapRegion
    {
        public MapRegion(Position topLeft, Position bottomRight)
        {
            TopLeft = topLeft;
            BottomRight = bottomRight;
        }

        /// <summary>
        /// The degrees are the full height and width of the region around its centre.
        /// </summary>
        public MapRegion(Position center, double latitudeDegrees, double longitudeDegrees)
            : this(new Position(center.Latitude + latitudeDegrees / 2, center.Longitude - longitudeDegrees / 2),
                   new Position(center.Latitude - latitudeDegrees / 2, center.Longitude + longitudeDegrees / 2))
        {
        }

        public Position TopLeft { get; }

        public Position BottomRight { get; }

        public Position Center => new Position((TopLeft.Latitude + BottomRight.Latitude) / 2, (TopLeft.Longitude + BottomRight.Longitude) / 2);

        /// <summary>
        /// The smallest region holding every position; throws for an empty sequence.
        /// </summary>
        public static MapRegion FromPositions(IEnumerable<Position> positions)
        {
            var list = positions.ToList();
            if (list.Count == 0)
            {
                throw new ArgumentException("At least one position is needed.", nameof(positions));
            }

            return new MapRegion(new Position(list.Max(x => x.Latitude), list.Min(x => x.Longitude)),
                                 new Position(list.Min(x => x.Latitude), list.Max(x => x.Longitude)));
        }
    }
}
