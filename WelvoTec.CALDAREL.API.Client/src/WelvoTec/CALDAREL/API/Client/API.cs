/*
 * Sends the transit API's operations over one shared HTTP pipeline. The constructor checks its
 * arguments, lets the credentials attach to the client, hands this instance to one operation group
 * per area and builds the JSON settings. GetAsync and PostAsync both lead into SendAsync, which
 * builds the URL and query string, signs the request, sends it, and turns the reply into a typed
 * response or an exception. ToQueryValue serves both query strings and the enum converter, so an
 * enum gets the same name in URLs and in JSON bodies.
 */
namespace WelvoTec.CALDAREL.API.Client
{
    using Microsoft.Rest;
    using Microsoft.Rest.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The client of the transit API. Each operation is sent to api/{group}/{operation} under
    /// BaseUri: a GET with its parameters in the query string, or a POST with its model as JSON.
    /// </summary>
    public partial class API : ServiceClient<API>, IAPI
    {
        /// <summary>
        /// SendAsync reads this on every request, so changing it after construction redirects later
        /// calls; a trailing slash makes no difference.
        /// </summary>
        public System.Uri BaseUri { get; set; }

        /// <summary>
        /// Writes request bodies with indentation; DeserializationSettings is built the same way
        /// without indentation and reads response bodies.
        /// </summary>
        public JsonSerializerSettings SerializationSettings { get; private set; }

        public JsonSerializerSettings DeserializationSettings { get; private set; }

        /// <summary>
        /// Signs each request in SendAsync just before it is sent.
        /// </summary>
        public ServiceClientCredentials Credentials { get; private set; }

        /// <summary>
        /// This group and each one below is created once in the constructor, with this client as
        /// its argument.
        /// </summary>
        public virtual IAccount Account { get; private set; }

        public virtual ILineOperations Line { get; private set; }

        public virtual ILocationOperations Location { get; private set; }

        public virtual IMessaging Messaging { get; private set; }

        public virtual IPlan Plan { get; private set; }

        public virtual IProfileOperations Profile { get; private set; }

        public virtual IRoutes Routes { get; private set; }

        public virtual ISchedule Schedule { get; private set; }

        public virtual ISearch Search { get; private set; }

        public virtual IStationOperations Station { get; private set; }

        public virtual IStopOperations Stop { get; private set; }

        public virtual ITimetableOperations Timetable { get; private set; }

        public virtual ITripOperations Trip { get; private set; }

        public virtual IVersion Version { get; private set; }

        /// <summary>
        /// Initializes a new instance of the API class. The handlers run in the order given,
        /// the first one outermost.
        /// </summary>
        public API(System.Uri baseUri, ServiceClientCredentials credentials, params DelegatingHandler[] handlers) : base(handlers)
        {
            // A null base URI or null credentials throws at once, before any group is created.
            BaseUri = baseUri ?? throw new System.ArgumentNullException("baseUri");
            Credentials = credentials ?? throw new System.ArgumentNullException("credentials");
            // Lets the credentials attach to this client before any group can send a request.
            Credentials.InitializeServiceClient(this);
            Account = new Account(this);
            Line = new LineOperations(this);
            Location = new LocationOperations(this);
            Messaging = new Messaging(this);
            Plan = new Plan(this);
            Profile = new ProfileOperations(this);
            Routes = new Routes(this);
            Schedule = new Schedule(this);
            Search = new Search(this);
            Station = new StationOperations(this);
            Stop = new StopOperations(this);
            Timetable = new TimetableOperations(this);
            Trip = new TripOperations(this);
            Version = new Version(this);
            SerializationSettings = NewSettings(Formatting.Indented);
            DeserializationSettings = NewSettings(Formatting.None);
        }

        /// <summary>
        /// Writes dates as ISO 8601 in UTC and omits null properties. TimeSpan values use the ISO
        /// 8601 duration converter, and every contract goes through ApiContractResolver so enums
        /// use the API's names.
        /// </summary>
        private static JsonSerializerSettings NewSettings(Formatting formatting)
        {
            return new JsonSerializerSettings
            {
                Formatting = formatting,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ContractResolver = new ApiContractResolver(),
                Converters = new List<JsonConverter> { new Iso8601TimeSpanConverter() }
            };
        }

        /// <summary>
        /// Writes each enum as the API's (EnumMember) name of its value, not one of the app's
        /// other names for it.
        /// </summary>
        private class ApiContractResolver : ReadOnlyJsonContractResolver
        {
            /// <summary>
            /// For an enum or a nullable enum, the base contract's converter is replaced, which
            /// overrides the StringEnumConverter named on the enum type itself.
            /// </summary>
            protected override JsonContract CreateContract(System.Type objectType)
            {
                var contract = base.CreateContract(objectType);
                if ((System.Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum)
                {
                    contract.Converter = new ApiEnumConverter();
                }
                return contract;
            }
        }

        /// <summary>
        /// Reads like a plain StringEnumConverter, but writes through ToQueryValue, so an alias
        /// value still sends its EnumMember name.
        /// </summary>
        public class ApiEnumConverter : StringEnumConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(ToQueryValue(value));
            }
        }

        /// <summary>
        /// Shortcut for a GET with no body; the query pairs become the query string.
        /// </summary>
        internal Task<HttpOperationResponse<T>> GetAsync<T>(string route, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken, params (string Name, object Value)[] query)
        {
            return SendAsync<T>(HttpMethod.Get, route, null, customHeaders, cancellationToken, query);
        }

        /// <summary>
        /// POST whose body is sent as JSON; query pairs can still be added to the URL.
        /// </summary>
        internal Task<HttpOperationResponse<T>> PostAsync<T>(string route, object body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken, params (string Name, object Value)[] query)
        {
            return SendAsync<T>(HttpMethod.Post, route, body, customHeaders, cancellationToken, query);
        }

        /// <summary>
        /// Null query values are left out and a list gives one key per item. The request is
        /// signed by Credentials and sent through the handlers; a status other than 2xx throws
        /// HttpOperationException with the request and response, and an empty 2xx body gives a
        /// default Body.
        /// </summary>
        private async Task<HttpOperationResponse<T>> SendAsync<T>(HttpMethod method, string route, object body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken, (string Name, object Value)[] query)
        {
            // Trimming the slash leaves exactly one separator before api, whether or not the base
            // ends in '/'. The route is appended unescaped.
            var url = new StringBuilder(BaseUri.AbsoluteUri.TrimEnd('/') + "/api/" + route);
            var separator = '?';
            foreach (var (name, value) in query)
            {
                // A non-string sequence expands to one pair per item, e.g. ("ids", ["a", "b"])
                // gives ?ids=a&ids=b. A string stays whole, and a null value becomes a single null
                // item that the filter below drops.
                var items = value is System.Collections.IEnumerable list && !(value is string) ? list.Cast<object>() : new[] { value };
                foreach (var item in items.Where(i => i != null))
                {
                    // Only the value is escaped; the name is appended as given. After the first
                    // pair, every separator is '&'.
                    url.Append(separator).Append(name).Append('=').Append(System.Uri.EscapeDataString(ToQueryValue(item)));
                    separator = '&';
                }
            }
            var request = new HttpRequestMessage(method, url.ToString());
            if (customHeaders != null)
            {
                foreach (var header in customHeaders)
                {
                    // Removing the header first makes a custom header replace any value already on
                    // the request instead of adding to it.
                    request.Headers.Remove(header.Key);
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            string requestContent = null;
            if (body != null)
            {
                // The JSON text is kept so that an error can report what was sent.
                requestContent = SafeJsonConvert.SerializeObject(body, SerializationSettings);
                request.Content = new StringContent(requestContent, Encoding.UTF8, "application/json");
            }
            await Credentials.ProcessHttpRequestAsync(request, cancellationToken).ConfigureAwait(false);
            var response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            // The body is read in full before the status check so it can also go into the
            // exception.
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", response.StatusCode));
                ex.Request = new HttpRequestMessageWrapper(request, requestContent);
                ex.Response = new HttpResponseMessageWrapper(response, responseContent);
                // The exception carries wrappers built with the content strings read above; the
                // messages themselves are disposed before the throw.
                request.Dispose();
                response.Dispose();
                throw ex;
            }
            // On success the caller owns the request and response and disposes the result.
            var result = new HttpOperationResponse<T> { Request = request, Response = response };
            // An empty body leaves Body at its default, e.g. null for bool? or for a model type.
            if (!string.IsNullOrEmpty(responseContent))
            {
                result.Body = SafeJsonConvert.DeserializeObject<T>(responseContent, DeserializationSettings);
            }
            return result;
        }

        /// <summary>
        /// DateTime as ISO 8601 round-trip; an enum as the EnumMember name of its value, so the
        /// app's other names for a value (members assigned another member) send the API's name.
        /// </summary>
        private static string ToQueryValue(object value)
        {
            // DateTime and enums are also IFormattable, so their cases must stay above the
            // IFormattable case, or they would lose the round-trip format and the EnumMember
            // names.
            switch (value)
            {
                case System.DateTime date:
                    return date.ToString("o", CultureInfo.InvariantCulture);
                case bool flag:
                    // bool.ToString gives "True", so the lower-case text is written explicitly.
                    return flag ? "true" : "false";
                case System.Enum member:
                    // Scans the public static fields whose value equals the member, so among
                    // several names for one value, a name with an EnumMember attribute wins. If no
                    // field has one, the enum's own ToString is used. For example, WalkSpeed.Fast
                    // gives its EnumMember value "Fast".
                    return member.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                        .Where(f => f.GetValue(null).Equals(member))
                        .Select(f => f.GetCustomAttribute<EnumMemberAttribute>()?.Value)
                        .FirstOrDefault(name => name != null) ?? member.ToString();
                case System.IFormattable number:
                    // The invariant culture keeps the decimal point, e.g. 2.5 becomes "2.5" under
                    // any thread culture.
                    return number.ToString(null, CultureInfo.InvariantCulture);
            }
            // Strings and all other types fall back to ToString.
            return value.ToString();
        }
    }
}
