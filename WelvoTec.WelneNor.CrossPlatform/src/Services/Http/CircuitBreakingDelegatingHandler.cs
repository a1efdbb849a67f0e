using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using Polly.CircuitBreaker;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Services.Http
{
    /// <summary>
    /// Opens the circuit after the given number of consecutive request failures, so calls fail at
    /// once with a BrokenCircuitException for the duration of the break; the state changes are sent
    /// as HttpPolicyMessage Offline, HalfOpen and Online.
    /// </summary>
    public class CircuitBreakingDelegatingHandler : DelegatingHandler
    {
        readonly AsyncCircuitBreakerPolicy _circuitBreaker;

        public CircuitBreakingDelegatingHandler(int exceptionsAllowedBeforeBreaking, TimeSpan durationOfBreak)
        {
            _circuitBreaker = Policy.Handle<HttpRequestException>()
                .CircuitBreakerAsync(exceptionsAllowedBeforeBreaking, durationOfBreak,
                    (exception, breakDelay) => MessagingCenter.Send(new HttpPolicyMessage(), HttpPolicyMessage.Offline),
                    () => MessagingCenter.Send(new HttpPolicyMessage(), HttpPolicyMessage.Online),
                    () => MessagingCenter.Send(new HttpPolicyMessage(), HttpPolicyMessage.HalfOpen));
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return _circuitBreaker.ExecuteAsync(ct => base.SendAsync(request, ct), cancellationToken);
        }
    }
}
