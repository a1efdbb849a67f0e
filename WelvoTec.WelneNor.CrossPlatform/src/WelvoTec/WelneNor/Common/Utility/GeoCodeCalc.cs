using System;
using WelvoTec.WelneNor.Common.Domain.Location;

namespace WelvoTec.WelneNor.Common.Utility
{
    /// <summary>
    /// Distances on the earth taken as a sphere of mean radius 6371 km.
    /// </summary>
    public static class GeoCodeCalc
    {
        public enum GeoCodeCalcMeasurement
        {
            Kilometers
        }

        private const double EarthRadiusKm = 6371.0;

        /// <summary>
        /// The great-circle (haversine) distance between two points.
        /// </summary>
        public static double CalcDistance(double lat1, double lng1, double lat2, double lng2, GeoCodeCalcMeasurement measurement)
        {
            var dLat = ToRadians(lat2 - lat1);
            var dLng = ToRadians(lng2 - lng1);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Pow(Math.Sin(dLng / 2), 2);
            return EarthRadiusKm * 2 * Math.Asin(Math.Sqrt(a));
        }

        public static double DistanceInMetres(double lat1, double lng1, double lat2, double lng2)
        {
            return CalcDistance(lat1, lng1, lat2, lng2, GeoCodeCalcMeasurement.Kilometers) * 1000;
        }

        /// <summary>
        /// The box reaching distanceKm north, south, east and west of the centre.
        /// </summary>
        public static BoundingBox GetBoundingBox(LatLngCommon center, double distanceKm)
        {
            var dLat = distanceKm / EarthRadiusKm * 180 / Math.PI;
            var dLng = dLat / Math.Cos(ToRadians(center.Lat));
            return new BoundingBox(new LatLngCommon(center.Lat + dLat, center.Lng - dLng), new LatLngCommon(center.Lat - dLat, center.Lng + dLng));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
