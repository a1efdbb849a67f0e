/*
 * Converts an Essentials location into a Geolocator position, copying coordinates and timestamp,
 * using 1000 for a missing accuracy and 0 for a missing speed, and returning null for null.
 */
using Plugin.Geolocator.Abstractions;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    public static class LocationExtensions
	{
        public static Position ToPosition(this Xamarin.Essentials.Location location)
		{
            if(location != null)
			{
                var position = new Position(location.Latitude, location.Longitude);
                position.Accuracy = location.Accuracy ?? 1000;
                position.Speed = location.Speed ?? 0;
                position.Timestamp = location.Timestamp;
                return position;
			}
            return null;
		}
    }
}
