namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using WelvoTec.CALDAREL.API.Client.Models;

    /// <summary>
    /// API operations.
    /// </summary>
    public interface IAPI : System.IDisposable
    {
        /// <summary>
        /// The base URI of the service.
        /// </summary>
        System.Uri BaseUri { get; set; }

        /// <summary>
        /// Gets or sets json serialization settings.
        /// </summary>
        JsonSerializerSettings SerializationSettings { get; }

        /// <summary>
        /// Gets or sets json deserialization settings.
        /// </summary>
        JsonSerializerSettings DeserializationSettings { get; }

        /// <summary>
        /// Subscription credentials which uniquely identify client subscription.
        /// </summary>
        ServiceClientCredentials Credentials { get; }

        /// <summary>
        /// Gets the IAccount.
        /// </summary>
        IAccount Account { get; }

        /// <summary>
        /// Gets the ILineOperations.
        /// </summary>
        ILineOperations Line { get; }

        /// <summary>
        /// Gets the ILocationOperations.
        /// </summary>
        ILocationOperations Location { get; }

        /// <summary>
        /// Gets the IMessaging.
        /// </summary>
        IMessaging Messaging { get; }

        /// <summary>
        /// Gets the IPlan.
        /// </summary>
        IPlan Plan { get; }

        /// <summary>
        /// Gets the IProfileOperations.
        /// </summary>
        IProfileOperations Profile { get; }

        /// <summary>
        /// Gets the IRoutes.
        /// </summary>
        IRoutes Routes { get; }

        /// <summary>
        /// Gets the ISchedule.
        /// </summary>
        ISchedule Schedule { get; }

        /// <summary>
        /// Gets the ISearch.
        /// </summary>
        ISearch Search { get; }

        /// <summary>
        /// Gets the IStationOperations.
        /// </summary>
        IStationOperations Station { get; }

        /// <summary>
        /// Gets the IStopOperations.
        /// </summary>
        IStopOperations Stop { get; }

        /// <summary>
        /// Gets the ITimetableOperations.
        /// </summary>
        ITimetableOperations Timetable { get; }

        /// <summary>
        /// Gets the ITripOperations.
        /// </summary>
        ITripOperations Trip { get; }

        /// <summary>
        /// Gets the IVersion.
        /// </summary>
        IVersion Version { get; }

    }
}
