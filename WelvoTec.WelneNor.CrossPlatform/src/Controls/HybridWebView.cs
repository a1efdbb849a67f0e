/*
 * Turns the WebView's navigation events into load started, finished and failed events, and lets a
 * caller veto a navigation. The constructor hooks Navigating and Navigated. OnNavigating consults
 * DecideCanLoad first and raises LoadStarted only for navigations it lets through. OnNavigated
 * maps the navigation result to LoadFinished, or to a LoadFailed that carries a failure kind and
 * the address. Setting Uri replaces Source, so a binding can drive loading with a plain string.
 */
using System;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// WebView that reports the start, end and failure of each page load, and asks DecideCanLoad
    /// (when set) whether to follow each navigation.
    /// </summary>
    public class HybridWebView : WebView
    {
        /// <summary>
        /// Setting an address loads it.
        /// </summary>
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView), null,
                                    propertyChanged: (b, o, n) => ((HybridWebView)b).Source = n is string url ? new UrlWebViewSource { Url = url } : null);

        public HybridWebView()
        {
            // Without these two subscriptions none of the three load events would fire.
            Navigating += OnNavigating;
            Navigated += OnNavigated;
        }

        public event EventHandler LoadStarted;

        public event EventHandler LoadFinished;

        public event EventHandler<LoadFailedEventArgs> LoadFailed;

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        /// <summary>
        /// Returns false to cancel the navigation to the given address.
        /// </summary>
        public Func<EventArgs<Uri>, bool> DecideCanLoad { get; set; }

        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Only absolute addresses are checked. A relative or unparsable address, or a null
            // DecideCanLoad, goes through unchecked and raises LoadStarted.
            if (DecideCanLoad != null && System.Uri.TryCreate(e.Url, UriKind.Absolute, out var uri) && !DecideCanLoad(new EventArgs<Uri>(uri)))
            {
                // A cancelled navigation returns before LoadStarted, so no start is reported for
                // it.
                e.Cancel = true;
                return;
            }

            LoadStarted?.Invoke(this, EventArgs.Empty);
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Failure is reported as Http and Timeout as Network. Any other result raises no
            // event.
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    LoadFinished?.Invoke(this, EventArgs.Empty);
                    break;
                case WebNavigationResult.Failure:
                    LoadFailed?.Invoke(this, new LoadFailedEventArgs(LoadFailedEventArgs.LoadFailedKind.Http, e.Url));
                    break;
                case WebNavigationResult.Timeout:
                    LoadFailed?.Invoke(this, new LoadFailedEventArgs(LoadFailedEventArgs.LoadFailedKind.Network, e.Url));
                    break;
            }
        }

        public class LoadFailedEventArgs : EventArgs
        {
            public LoadFailedEventArgs(LoadFailedKind kind, string url)
            {
                Kind = kind;
                Url = url;
            }

            public enum LoadFailedKind
            {
                Http,
                Network
            }

            public LoadFailedKind Kind { get; }

            public string Url { get; }
        }
    }
}
