using System.Linq;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.CrossPlatform.Extensions;

namespace WelvoTec.WelneNor.Common.Utility
{
    public static class PolylineTranscoder
    {
        /// <summary>
        /// The points of an encoded polyline (coordinates to five decimals).
        /// </summary>
        public static LatLngCommon[] Decode(string encodedPolyline)
        {
            return GeocodeExtensions.Decode(encodedPolyline).Select(p => new LatLngCommon(p.Latitude, p.Longitude)).ToArray();
        }
    }
}
