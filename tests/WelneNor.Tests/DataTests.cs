/*
 * Checks the data layer and utilities: account settings kept through the Realm-backed Repository,
 * the endpoint default rules, great-circle distances and bounding boxes, polyline decoding, and
 * whether a position lies on an encoded path. All tests share one realm file in a temporary data
 * folder set when the module loads. Each test clears the rows it relies on before using them,
 * because earlier tests leave their data in that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Plugin.Geolocator.Abstractions;
using Realms;
using WelvoTec.WelneNor.Common.Domain.Location;
using WelvoTec.WelneNor.Common.Utility;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform;
using WelvoTec.WelneNor.CrossPlatform.Extensions;
using WelvoTec.WelneNor.CrossPlatform.Services;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Xunit;

namespace WelneNor.Tests
{
    /// <summary>
    /// Every class marked with this collection name runs one test at a time, and not alongside
    /// other collections, so tests that clear and refill the shared realm never interleave.
    /// </summary>
    [CollectionDefinition(nameof(DataTests), DisableParallelization = true)]
    [Collection(nameof(DataTests))]
    public class DataTests
    {
        private const string DefaultUrl = "https://api.transit.example/";

        // The tests keep the app's data folder (and so the realm's file) in a new temporary folder.
        [ModuleInitializer]
        internal static void UseTemporaryDataFolder()
            => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("welnenor").FullName);

        /// <summary>
        /// Leaves exactly one Endpoint row holding url, or none when url is null, committed in one
        /// transaction; the caller then queries the same repository.
        /// </summary>
        internal static Repository RepositoryWithEndpoint(string url)
        {
            var repository = new Repository();
            using (var transaction = repository.Transaction())
            {
                // Clearing first is why Single() in the theory can hold.
                repository.DeleteAll<Endpoint>();
                if (url != null)
                    repository.Insert(new Endpoint { CaldarelUrl = url });
                transaction.Commit();
            }
            return repository;
        }

        [Fact]
        public void AccountSettingsWrittenThroughTheRepositoryAreThereAfterTheRealmIsReopened()
        {
            // Clears settings and profile so the account starts unregistered, whatever earlier
            // tests stored.
            var repository = new Repository();
            using (var transaction = repository.Transaction())
            {
                repository.DeleteAll<Configuration>();
                repository.DeleteAll<UserProfile>();
                transaction.Commit();
            }
            var settings = new AccountSettings(repository, null);
            settings.Create("rider", "secret");
            settings.TermsAndConditionsVersion = 2;
            // Stores a Monday-only notification window of 07:30 to 18:00 with minimum severity
            // Minor; the assertions below read these values back.
            settings.SaveProfile(new Profile(notificationPreferences: new NotificationPreferences(true, null, ServiceNoticeSeverity.Minor, new DaysOfWeek(monday: true), "07:30:00", "18:00:00")));

            Realm.GetInstance(DbConfiguration.Instance).Dispose();
            // The second AccountSettings is built on a new Repository, so its values come from the
            // stored rows and not from the first object.
            settings = new AccountSettings(new Repository(), null);
            Assert.True(settings.IsRegistered);
            Assert.Equal("rider", settings.Username);
            Assert.True(settings.Monday);
            Assert.Equal(new TimeSpan(7, 30, 0), settings.From.TimeOfDay);
            Assert.Equal(ServiceNoticeSeverity.Minor, settings.MinimumServiceNoticeSeverity);
        }

        /// <summary>
        /// A null endpoint and one ending in "/v1.1/" both give DefaultUrl; any other stored URL is
        /// kept as it is.
        /// </summary>
        [Theory]
        [InlineData(null, DefaultUrl)]
        [InlineData("https://old.example/v1.1/", DefaultUrl)]
        [InlineData("https://beta.example/", "https://beta.example/")]
        public void EndpointFactoryStoresTheDefaultForNoneOrAUrlEndingInV11(string stored, string expected)
        {
            var repository = RepositoryWithEndpoint(stored);

            Assert.Equal(expected, new EndpointFactory(repository).CaldarelUrl);
            // The second check shows that reading CaldarelUrl also leaves the resolved URL as the
            // single stored Endpoint row.
            Assert.Equal(expected, repository.Query<Endpoint>().Single().CaldarelUrl);
        }

        [Fact]
        public void GeoCodeCalcGivesTheGreatCircleDistance()
        {
            // Haversine on a 6371 km sphere: 2 * 6371 * asin(sqrt(sin²(0.5°) * (1 + cos 1°))) = 157.249 km.
            Assert.Equal(157.249, GeoCodeCalc.CalcDistance(0, 0, 1, 1, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers), 3);
            // The same distance in metres, compared after rounding to whole metres.
            Assert.Equal(157249, GeoCodeCalc.DistanceInMetres(0, 0, 1, 1), 0);
        }

        [Fact]
        public void GeoCodeCalcBoundingBoxReachesTheDistanceEachWay()
        {
            // A box reaching 2 km each way from (-27.5, 153).
            var box = GeoCodeCalc.GetBoundingBox(new LatLngCommon(-27.5, 153), 2);

            // The top edge lies due north at the same longitude and must be 2 km away to six
            // decimals.
            Assert.Equal(2, GeoCodeCalc.CalcDistance(-27.5, 153, box.TopLeft.Lat, 153, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers), 6);
            // The side edge along the same latitude is only checked to two decimals, that is,
            // within 5 m.
            Assert.Equal(2, GeoCodeCalc.CalcDistance(-27.5, 153, -27.5, box.BottomRight.Lng, GeoCodeCalc.GeoCodeCalcMeasurement.Kilometers), 2);
        }

        [Fact]
        public void PolylineTranscoderDecodesTheFormatsDocumentedExample()
        {
            // Each decoded point has Lat and Lng, compared as tuples with the three expected
            // points.
            var points = PolylineTranscoder.Decode("_p~iF~ps|U_ulLnnqC_mqNvxq`@");

            Assert.Equal(new[] { (38.5, -120.2), (40.7, -120.95), (43.252, -126.453) }, points.Select(p => (p.Lat, p.Lng)));
        }

        [Fact]
        public void LocationValidatorTakesAPositionWithin100MetresOfAPathSegmentAsOnIt()
        {
            // About 1.1 km east along the equator; 0.001 degree is about 111 m.
            var path = new[] { new Position(0, 0), new Position(0, 0.01) }.Encode();

            // 0.0008 degrees north of the middle is about 89 m away, so it counts as on the path.
            Assert.True(LocationValidator.IsOnMapPath(new Position(0.0008, 0.005), path));
            // 0.001 degrees north is about 111 m away, so it does not.
            Assert.False(LocationValidator.IsOnMapPath(new Position(0.001, 0.005), path));
            // A point 0.001 degrees past the end, on the line's extension, is about 111 m from the
            // segment's end, so it also does not count.
            Assert.False(LocationValidator.IsOnMapPath(new Position(0, 0.011), path));
        }
    }
}
