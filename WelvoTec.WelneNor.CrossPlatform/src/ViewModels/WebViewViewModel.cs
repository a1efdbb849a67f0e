/*
 * View model for a web page view, holding the URL and title to show, which Init sets after
 * construction.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.Controls;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class WebViewViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => nameof(WebViewViewModel);

        [Reactive] public string Url { get; set; }

        public WebViewViewModel()
        {
        }

        /// <summary>
        /// Both values raise change notifications, so bound views update when Init runs.
        /// </summary>
        public void Init(string url, string title)
        {
            Url = url;
            Title = title;
        }
    }
}
