/*
 * Manages the app user's profile: reading it, replacing notification preferences, adding and
 * removing service and stop favourites, and registering a device's push token. Each call returns
 * the HTTP response with its typed result in Body.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Models;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The app user (commuter) profile.
    /// </summary>
    public interface IProfileOperations
    {
        /// <summary>
        /// Creates the profile when there is none yet.
        /// </summary>
        Task<HttpOperationResponse<Profile>> GetProfileWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Overwrites all notification preferences.
        /// </summary>
        Task<HttpOperationResponse<bool?>> UpdateProfileWithHttpMessagesAsync(NotificationPreferences body = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Service and stop favourites are each added or removed by a single string identifier; the
        /// string Body holds the service's reply.
        /// </summary>
        Task<HttpOperationResponse<string>> AddServiceFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<string>> RemoveServiceFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<string>> AddStopFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        Task<HttpOperationResponse<string>> RemoveStopFavouriteWithHttpMessagesAsync(string identifier, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// The device type goes alongside the token body, which holds the device id and the token
        /// itself; the body parameter is optional and defaults to null.
        /// </summary>
        Task<HttpOperationResponse<string>> SetPushTokenWithHttpMessagesAsync(DeviceType deviceType, DeviceToken body = default, Dictionary<string, List<string>> customHeaders = default, CancellationToken cancellationToken = default);
    }
}
