using System.Reactive.Disposables;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamvvm;
using Xamarin.Forms;
using ReactiveUI;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    /// <summary>
    ///     Base class for content pages that host a web view.
    ///     Keeps an activity indicator running while the web view is loading.
    /// </summary>
    public abstract class BaseRxWebContentPage<TViewModel> : BaseRxContentPage<TViewModel>
         where TViewModel : BaseRxViewModel
    {
        /// <summary>
        /// Both arguments are required; if either is null the page shows no loading indicator.
        /// </summary>
        protected void SetupWebViewLoading(HybridWebView webView, View activityIndicator)
        {
            if (webView is null || activityIndicator is null)
            {
                return;
            }

            ((ActivityIndicator)activityIndicator).IsRunning = true;
            webView.LoadStarted += (sender, e) => { ((ActivityIndicator)activityIndicator).IsRunning = true; };
            // Both success and failure stop the indicator, so a failed load never leaves it
            // spinning.
            webView.LoadFinished += (sender, e) => { ((ActivityIndicator)activityIndicator).IsRunning = false; };
            webView.LoadFailed += (sender, e) => { ((ActivityIndicator)activityIndicator).IsRunning = false; };
        }
    }
}
