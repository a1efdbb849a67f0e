/*
 * Forwards the REST client's tracing callbacks to the static Serilog logger. Plain information
 * goes out at Information level and errors at Error level with the exception attached.
 * Configuration, request, response and method entry and exit go out at Debug level.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Serilog;
using Microsoft.Rest;
using Microsoft.AppCenter.Analytics;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    /// <summary>
    /// Interceptor to enable Rest Http Tracing integration to Serilog
    /// </summary>
    public class SerilogTracingInterceptor : IServiceClientTracingInterceptor
    {
        public void Information(string message)
        {
            Log.Information(message);
        }

        public void Configuration(string source, string name, string value)
        {
            Log.Debug("Configuration: source={0}, name={1}, value={2}", source, name, value);
        }

        public void SendRequest(string invocationId, HttpRequestMessage request)
        {
            // A null request is logged as an empty string; otherwise the log shows the HTTP method
            // followed by the full request URI.
            var message = (request == null) ? string.Empty : string.Format("{0} {1}", request.Method, request.RequestUri);
            Log.Debug("Request {0}, request: {1}", invocationId, message);
        }

        public void ReceiveResponse(string invocationId, HttpResponseMessage response)
        {
            // The status code is cast to its number, so a not-found response logs as "404 Not
            // Found".
            var message = (response == null) ? string.Empty : string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
            Log.Debug("Response {0}, response: {1}", invocationId, message);
        }

        public void EnterMethod(string invocationId, object instance, string method, IDictionary<string, object> parameters)
        {
            Log.Debug("Enter {0}, action: {1}, parameters: {2}", invocationId, method, parameters.AsFormattedString());
        }

        public void TraceError(string invocationId, Exception exception)
        {
            // Passing the exception as the first argument makes Serilog attach it to the event
            // instead of formatting it into the text.
            Log.Error(exception, "invocationId: {0}", invocationId);
        }

        public void ExitMethod(string invocationId, object returnValue)
        {
            // A null return value logs as empty; anything else is logged through its ToString.
            var message = (returnValue == null) ? string.Empty : returnValue.ToString();
            Log.Debug("Exit {0}, result: {1}", invocationId, message);
        }
    }
}
