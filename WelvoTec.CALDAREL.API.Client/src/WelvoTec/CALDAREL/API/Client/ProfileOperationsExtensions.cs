namespace WelvoTec.CALDAREL.API.Client
{
    using Models;
    using Microsoft.Rest;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for ProfileOperations.
    /// </summary>
    public static class ProfileOperationsExtensions
    {
            /// <summary>
            /// Gets the app user (commuter) profile
            /// </summary>
            /// <remarks>
            /// Gets the authenticated user's profile information including  name,
            /// email address, phone number, and favourite service.  This method will
            /// create a new profile if one doesn't exist yet.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
        public static Profile GetProfile(this IProfileOperations operations)
        {
            // Blocks the calling thread until the async call completes. ConfigureAwait(false) in
            // the async method keeps this from deadlocking on a single-threaded synchronization
            // context, but it still holds a thread for the whole request. Use the async form from
            // UI or request-handling code.
            return operations.GetProfileAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the app user (commuter) profile
        /// </summary>
        /// <remarks>
        /// Gets the authenticated user's profile information including  name,
        /// email address, phone number, and favourite service.  This method will
        /// create a new profile if one doesn't exist yet.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<Profile> GetProfileAsync(this IProfileOperations operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the deserialized body, not the HTTP response, so status code and headers are
            // not exposed here. Disposing the response wrapper is safe because the body object has
            // already been materialized.
            using (var _result = await operations.GetProfileWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
            {
                // The return happens inside the using block, and the wrapper is disposed only
                // after Body has been read.
                return _result.Body;
            }
        }

        /// <summary>
        /// Updates the app user (commuter) profile
        /// </summary>
        /// <remarks>
        /// Updates the authenticated user's profile notification preferences.
        /// This method completely overwrites the existing notification
        /// preferences so the body should specify all values even if only want
        /// to update one value.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='body'>
        /// The new notification preferences
        /// </param>
        public static bool? UpdateProfile(this IProfileOperations operations, NotificationPreferences body = default(NotificationPreferences))
        {
            // Blocking wrapper with the same overwrite rule as UpdateProfileAsync. A partial body
            // clears the preferences it leaves out.
            return operations.UpdateProfileAsync(body).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Updates the app user (commuter) profile
        /// </summary>
        /// <remarks>
        /// Updates the authenticated user's profile notification preferences.
        /// This method completely overwrites the existing notification
        /// preferences so the body should specify all values even if only want
        /// to update one value.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='body'>
        /// The new notification preferences
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<bool?> UpdateProfileAsync(this IProfileOperations operations, NotificationPreferences body = default(NotificationPreferences), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The whole NotificationPreferences object replaces the stored one. Passing a
            // partially filled object resets any omitted preference, so read the current profile
            // first and send every value back. A null body is allowed by the default parameter and
            // is forwarded unchanged.
            using (var _result = await operations.UpdateProfileWithHttpMessagesAsync(body, null, cancellationToken).ConfigureAwait(false))
            {
                // The result is a nullable bool. Null means the response had no boolean body, so
                // callers should not read null as false without checking.
                return _result.Body;
            }
        }

        /// <summary>
        /// Adds a service to the current user favourites list
        /// </summary>
        /// <remarks>
        /// Adds the service to the user favourites list.  This method will have
        /// no effect if the service is already in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// Service identifier
        /// </param>
        public static string AddServiceFavourite(this IProfileOperations operations, string identifier)
        {
            // Blocking wrapper. Exceptions from the request surface directly rather than wrapped
            // in an AggregateException, because GetAwaiter().GetResult() unwraps them.
            return operations.AddServiceFavouriteAsync(identifier).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Adds a service to the current user favourites list
        /// </summary>
        /// <remarks>
        /// Adds the service to the user favourites list.  This method will have
        /// no effect if the service is already in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// Service identifier
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> AddServiceFavouriteAsync(this IProfileOperations operations, string identifier, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Adding a service that is already a favourite is meant to have no effect, so retrying
            // after a timeout is harmless. The identifier is passed through as given, without
            // local checks for null or empty.
            using (var _result = await operations.AddServiceFavouriteWithHttpMessagesAsync(identifier, null, cancellationToken).ConfigureAwait(false))
            {
                // The string body is returned as the service sent it. Its content is not
                // interpreted here.
                return _result.Body;
            }
        }

        /// <summary>
        /// Remove a service from the current user favourites list
        /// </summary>
        /// <remarks>
        /// Remove a service from the current user favourites list.  This method
        /// will have no effect if the service is not in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// </param>
        public static string RemoveServiceFavourite(this IProfileOperations operations, string identifier)
        {
            return operations.RemoveServiceFavouriteAsync(identifier).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Remove a service from the current user favourites list
        /// </summary>
        /// <remarks>
        /// Remove a service from the current user favourites list.  This method
        /// will have no effect if the service is not in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> RemoveServiceFavouriteAsync(this IProfileOperations operations, string identifier, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Removing a service that is not in the list is meant to have no effect, so a repeated
            // call after a lost response is harmless.
            using (var _result = await operations.RemoveServiceFavouriteWithHttpMessagesAsync(identifier, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Adds a stop to the current user favourites list
        /// </summary>
        /// <remarks>
        /// Adds the stop to the user favourites list.  This method will have no
        /// effect if the stop is already in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// Stop identifier
        /// </param>
        public static string AddStopFavourite(this IProfileOperations operations, string identifier)
        {
            return operations.AddStopFavouriteAsync(identifier).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Adds a stop to the current user favourites list
        /// </summary>
        /// <remarks>
        /// Adds the stop to the user favourites list.  This method will have no
        /// effect if the stop is already in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// Stop identifier
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> AddStopFavouriteAsync(this IProfileOperations operations, string identifier, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same duplicate rule as for services: adding a stop that is already a favourite has
            // no effect.
            using (var _result = await operations.AddStopFavouriteWithHttpMessagesAsync(identifier, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Remove a stop from the current user favourites list
        /// </summary>
        /// <remarks>
        /// Remove a stop from the current user favourites list.  This method
        /// will have no effect if the stop is not in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// </param>
        public static string RemoveStopFavourite(this IProfileOperations operations, string identifier)
        {
            return operations.RemoveStopFavouriteAsync(identifier).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Remove a stop from the current user favourites list
        /// </summary>
        /// <remarks>
        /// Remove a stop from the current user favourites list.  This method
        /// will have no effect if the stop is not in the favourites list.
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='identifier'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> RemoveStopFavouriteAsync(this IProfileOperations operations, string identifier, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Removing an absent stop has no effect, so this can be retried without first checking
            // the favourites list.
            using (var _result = await operations.RemoveStopFavouriteWithHttpMessagesAsync(identifier, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Sets the push notification token for the device used to authenticate
        /// the request
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='deviceType'>
        /// Device type
        /// </param>
        /// <param name='body'>
        /// Push notification token data
        /// </param>
        public static string SetPushToken(this IProfileOperations operations, DeviceType deviceType, DeviceToken body = default(DeviceToken))
        {
            // Blocking wrapper over SetPushTokenAsync. The token is tied to the device that
            // authenticated the request, so run it with that device's credentials.
            return operations.SetPushTokenAsync(deviceType, body).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sets the push notification token for the device used to authenticate
        /// the request
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='deviceType'>
        /// Device type
        /// </param>
        /// <param name='body'>
        /// Push notification token data
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> SetPushTokenAsync(this IProfileOperations operations, DeviceType deviceType, DeviceToken body = default(DeviceToken), CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passing null for custom headers means only the client's default headers are sent.
            // deviceType is a value type and is always sent, while body may be null by default and
            // is forwarded unchanged.
            using (var _result = await operations.SetPushTokenWithHttpMessagesAsync(deviceType, body, null, cancellationToken).ConfigureAwait(false))
            {
                // The returned string is the raw response body and carries no success flag.
                // Failures come back as exceptions from the underlying call, not as a particular
                // return value.
                return _result.Body;
            }
        }

    }
}
