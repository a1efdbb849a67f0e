/*
 * A settable point in degrees, with no range checks on either value.
 */
namespace WelvoTec.WelneNor.Common.Domain.Location
{
    public class LatLngCommon
    {
        public LatLngCommon(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }
    }
}
