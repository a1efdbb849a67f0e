/*
 * Converts between encoded polyline strings and position sequences using the well-known Google
 * polyline scheme. Coordinates are scaled by 1e5, stored as deltas from the previous point,
 * zigzag-signed and split into 5-bit chunks offset by 63. Decode yields positions lazily, while
 * Encode builds the whole string in one pass. A third helper copies a geolocator position into the
 * map position type.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;
using Plugin.Geolocator.Abstractions;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
    public static class GeocodeExtensions
    {
        public static IEnumerable<Position> Decode(this string encodedPoints)
        {
            // Because this method is an iterator, the exception is raised on first enumeration,
            // not at the call.
            if (string.IsNullOrEmpty(encodedPoints))
                throw new ArgumentNullException("encodedPoints");

            var polylineChars = encodedPoints.ToCharArray();
            var index = 0;

            var currentLat = 0;
            var currentLng = 0;

            while (index < polylineChars.Length)
            {
                // Next lat
                var sum = 0;
                var shifter = 0;
                int nextFiveBits;
                do
                {
                    // Each character minus 63 gives a chunk. Bit value 32 marks that more chunks
                    // follow, and the low five bits are placed at increasing 5-bit offsets.
                    nextFiveBits = polylineChars[index++] - 63;
                    sum |= (nextFiveBits & 31) << shifter;
                    shifter += 5;
                } while (nextFiveBits >= 32 && index < polylineChars.Length);

                // Input that ends right after a latitude has no longitude, so decoding stops
                // without yielding that point.
                if (index >= polylineChars.Length)
                    break;

                // Undoes the zigzag sign, where an odd sum means negative: sum 3 gives ~1 = -2,
                // and sum 4 gives 2. The result is added to the running total because each value
                // is a delta.
                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                //Next lng
                sum = 0;
                shifter = 0;
                do
                {
                    nextFiveBits = polylineChars[index++] - 63;
                    sum |= (nextFiveBits & 31) << shifter;
                    shifter += 5;
                } while (nextFiveBits >= 32 && index < polylineChars.Length);

                if (index >= polylineChars.Length && nextFiveBits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                yield return new Position
                {
                    Latitude = Convert.ToDouble(currentLat) / 100000.0,
                    Longitude = Convert.ToDouble(currentLng) / 100000.0,
                };
            }
        }

        public static string Encode(this IEnumerable<Position> points)
        {
            var str = new StringBuilder();

            Action<int> encodeDiff = (diff) =>
            {
                // The zigzag step shifts left and inverts negatives so the low bit carries the
                // sign, for example -2 becomes ~(-4) = 3.
                var shiftedDiff = diff << 1;
                if (diff < 0)
                    shiftedDiff = ~shiftedDiff;
                var rem = shiftedDiff;
                // Writes five bits at a time with the 32 continuation flag set, then writes the
                // last chunk without it. Every chunk is offset by 63.
                while (rem >= 32)
                {
                    str.Append((char)((32 | (rem & 31)) + 63));
                    rem >>= 5;
                }
                str.Append((char)(rem + 63));
            };

            var lastLat = 0;
            var lastLng = 0;

            foreach (var point in points)
            {
                // Rounds to 1e5 fixed point, for example 49.28273 becomes 4928273.
                int lat = (int)Math.Round(point.Latitude * 1E5);
                int lng = (int)Math.Round(point.Longitude * 1E5);

                // Each point is encoded as its difference from the previous one. The first point
                // is measured from zero.
                encodeDiff(lat - lastLat);
                encodeDiff(lng - lastLng);

                lastLat = lat;
                lastLng = lng;
            }

            return str.ToString();
        }

        public static WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps.Position ToMapPosition(this Plugin.Geolocator.Abstractions.Position geolocatorPosition) =>
            new WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps.Position(geolocatorPosition.Latitude, geolocatorPosition.Longitude);
    }
}
