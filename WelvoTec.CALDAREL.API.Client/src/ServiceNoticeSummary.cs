/*
 * Holds a point-in-time list of notice headers for JSON, with JsonProperty fixing the keys
 * "AsAtUtc" and "PublishedServiceNotices". Every constructor parameter is optional, so both
 * properties may be null, and the type defines no Validate step for its headers.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelvoTec.CALDAREL.API.Client.Models
{
    public class ServiceNoticeSummary
    {
        public ServiceNoticeSummary() { }

        /// <summary>
        /// Both arguments default to null; passing nothing gives the same state as the
        /// parameterless constructor.
        /// </summary>
        public ServiceNoticeSummary(DateTime? asAtUtc = default(DateTime?), IList<ServiceNoticeHeader> publishedServiceNotices = default(IList<ServiceNoticeHeader>))
        {
            AsAtUtc = asAtUtc;
            PublishedServiceNotices = publishedServiceNotices;
        }

        /// <summary>
        /// Gets or sets the AsAtUtc property.
        /// </summary>
        [JsonProperty(PropertyName = "AsAtUtc")]
        public DateTime? AsAtUtc { get; set; }

        /// <summary>
        /// Gets or sets the PublishedServiceNotices property.
        /// </summary>
        [JsonProperty(PropertyName = "PublishedServiceNotices")]
        public IList<ServiceNoticeHeader> PublishedServiceNotices { get; set; }

    }
}
