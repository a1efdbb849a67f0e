using System;
using Acr.UserDialogs;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.PushedContent
{
    public partial class MarketResearchPage : BaseRxContentPage<MarketResearchViewModel>
    {
        /// <summary>
        /// Survey page: the campaign page loads in the embedded view, and web links it follows open
        /// in the device browser.
        /// </summary>
        public MarketResearchPage()
        {
            InitializeComponent();
            // The link filter is set only after a load finishes, as on the notice page, so the
            // campaign page itself loads in the view.
            webView.LoadFinished += (sender, e) => webView.DecideCanLoad = ShouldLoadUri;
        }

        private bool ShouldLoadUri(EventArgs<Uri> e)
        {
            var urlString = e.Value.ToString();
            // Any http or https address goes to the device browser and is refused in the view;
            // other schemes load in place.
            if (urlString.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Launcher.OpenAsync(new Uri(urlString));
                return false;
            }

            return true;
        }
    }
}
