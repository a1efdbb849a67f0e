/*
 * Shows a notice in a web view with a loading indicator and sends followed web links to the system
 * browser. Link filtering starts only after a load finishes, so the notice itself loads in the
 * view, and it is cleared when the page disappears. When the view model reports a modal origin, a
 * toolbar close item is added.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Acr.UserDialogs;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Rg.Plugins.Popup.Services;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent
{
    public partial class NoticePage : BaseRxWebContentPage<NoticeViewModel>
    {
        public NoticePage()
        {
            InitializeComponent();
            SetupWebViewLoading(webView, activityIndicator);
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Runs for each true FromModal value, on the main thread because it changes toolbar
            // items.
            this.WhenAnyValue(vm => vm.ViewModel.FromModal)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Where(arg => arg == true)
                .Subscribe(
                    arg =>
                    {
                        var closePopup = new ToolbarItem
                        {
                            Text = Strings.Modal_Close_Popup
                        };
                        closePopup.SetBinding(MenuItem.CommandProperty, nameof(ViewModel.CloseModalCommand));
                        ToolbarItems.Add(closePopup);
                    })
                .DisposeWith(eventSubscriptions);
        }

        private bool ShouldLoadUri(EventArgs<Uri> e)
        {
            var urlString = e.Value.ToString();
            // The case-insensitive prefix also matches https, so "HTTPS:..." goes to the launcher
            // and returns false; other schemes load in the view.
            if (urlString.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Launcher.OpenAsync(new Uri(urlString));
                return false;
            }

            return true;
        }

        protected override Action OnAppearingFirstTime => () =>
        {
            // Attached only on first appearance, so later appearances add no duplicate handler.
            webView.LoadFinished += WebView_LoadFinished;
        };

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // After this, links load unfiltered until the next finished load sets the filter
            // again.
            webView.DecideCanLoad = null;
        }

        private void WebView_LoadFinished(object sender, EventArgs e)
        {
            webView.DecideCanLoad = ShouldLoadUri;
        }
    }
}
