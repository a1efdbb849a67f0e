/*
 * Converts between the map's Position, the API's LatLng and the common LatLngCommon coordinate
 * types. It also works out a bounding box, a centre, a corner-to-corner distance and a text
 * location id from a MapRegion. The region-based methods use only its TopLeft and BottomRight
 * corners.
 */
using System;
using System.Globalization;
using WelvoTec.WelneNor.Common.Domain;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class MapRegionExtensions
    {
        /// <summary>
        /// Builds the box from the two corners after converting each one to LatLngCommon.
        /// </summary>
        public static BoundingBox ToBoundingBox(this MapRegion region)
        {
            return new BoundingBox(region.TopLeft.ToLatLng(), region.BottomRight.ToLatLng());
        }

        public static Position ToPosition(this LatLng self)
        {
            // Reads Lat.Value and Lng.Value, so the API coordinate must have both parts set.
            return new Position(self.Lat.Value, self.Lng.Value);
        }

        public static LatLngCommon ToLatLng(this Position position)
        {
            return new LatLngCommon(position.Latitude, position.Longitude);
        }

        public static Position ToPosition(this LatLngCommon position)
        {
            return new Position(position.Lat, position.Lng);
        }

        /// <summary>
        /// Averages the two corners as 3D unit vectors rather than averaging degrees. A region
        /// spanning the 180° meridian therefore gets a sensible centre: longitudes 170 and -170 at
        /// the equator give x ≈ -0.985 and y = 0, so atan2 returns 180° instead of 0°.
        /// </summary>
        public static Position ToCenter(this MapRegion region)
        {
            var x = 0.0;
            var y = 0.0;
            var z = 0.0;

            foreach (var pos in new[] { region.TopLeft, region.BottomRight })
            {
                var latitude = pos.Latitude * Math.PI / 180;
                var longitude = pos.Longitude * Math.PI / 180;

                x += Math.Cos(latitude) * Math.Cos(longitude);
                y += Math.Cos(latitude) * Math.Sin(longitude);
                z += Math.Sin(latitude);
            }

            // Exactly two corners are added in the loop above.
            var total = 2;

            x = x / total;
            y = y / total;
            z = z / total;

            var centralLongitude = Math.Atan2(y, x);
            var centralSquareRoot = Math.Sqrt(x * x + y * y);
            var centralLatitude = Math.Atan2(z, centralSquareRoot);

            return new Position(
                centralLatitude * 180 / Math.PI,
                centralLongitude * 180 / Math.PI);
        }

        public static double ToDistanceM(this MapRegion region,
                                         GeoCodeCalc.GeoCodeCalcMeasurement measurement)
        {
            // The distance is measured along the diagonal between the two corners. The result is
            // treated as kilometres and multiplied by 1000 to give metres.
            var distanceKM = GeoCodeCalc.CalcDistance(region.TopLeft.Latitude,
                                                      region.TopLeft.Longitude,
                                                      region.BottomRight.Latitude,
                                                      region.BottomRight.Longitude,
                                                      measurement);
            return distanceKM * 1000;
        }

        public static string ToLocationId(this Position position)
        {
            // Invariant formatting keeps "." as the decimal point, so the comma separating
            // latitude and longitude stays unambiguous, for example "GP:-36.85,174.76".
            return $"GP:{position.ToLatLng().Lat.ToString(CultureInfo.InvariantCulture)},{position.ToLatLng().Lng.ToString(CultureInfo.InvariantCulture)}";
        }
    }
}
