/*
 * Displays the conditions in a hybrid web view, with the navigation bar and back button hidden.
 * Web view load events drive the view model's busy and error flags: a start clears the error and
 * sets busy, a finish clears busy, and a failure sets the error and clears busy. The retry button
 * reloads the page.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreeToConditionsPage : BaseRxContentPage<AgreeToConditionsViewModel>
    {
        public AgreeToConditionsPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // These handlers are attached directly to the events and not added to
            // eventSubscriptions, so Dispose has to remove each one by hand.
            WebView.LoadFailed += WebView_LoadFailed;
            WebView.LoadStarted += WebView_LoadStarted;
            WebView.LoadFinished += WebView_LoadFinished;
            RetryButton.Clicked += RetryButton_Clicked;
        }

        private void WebView_LoadFailed(object sender, Controls.HybridWebView.LoadFailedEventArgs e)
        {
            // An HTTP failure for any URL other than ViewModel.Url (compared ignoring case) is
            // ignored, so only the main page's HTTP failure or any non-HTTP failure sets the
            // error.
            if (e.Kind == Controls.HybridWebView.LoadFailedEventArgs.LoadFailedKind.Http && !e.Url.Equals(ViewModel.Url, StringComparison.CurrentCultureIgnoreCase))
                return;

            ViewModel.HasError = true;
            ViewModel.IsBusy = false;
        }

        private void WebView_LoadStarted(object sender, EventArgs e)
        {
            ViewModel.HasError = false;
            ViewModel.IsBusy = true;
        }

        private void WebView_LoadFinished(object sender, EventArgs e)
        {
            ViewModel.IsBusy = false;
        }

        private void RetryButton_Clicked(object sender, EventArgs e)
        {
            WebView.Reload();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The handlers are only detached on explicit disposal, not when called from a
            // finalizer.
            if (disposing)
            {
                WebView.LoadFailed -= WebView_LoadFailed;
                WebView.LoadStarted -= WebView_LoadStarted;
                WebView.LoadFinished -= WebView_LoadFinished;
                RetryButton.Clicked -= RetryButton_Clicked;
            }
        }
    }
}
