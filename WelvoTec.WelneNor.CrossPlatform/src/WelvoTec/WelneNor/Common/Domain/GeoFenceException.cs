using System;

namespace WelvoTec.WelneNor.Common.Domain
{
    /// <summary>
    /// A geofence (such as a stop alarm's) could not be set up.
    /// </summary>
    public class GeoFenceException : Exception
    {
    }
}
