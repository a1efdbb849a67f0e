/*
 * Supplies the acknowledgements page with a fixed title and one text block naming each library
 * with its licence, and records one analytics event each time the view model is constructed.
 */
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    /// <summary>
    /// The libraries the app is built on, with their licences.
    /// </summary>
    public class AcknowledgementsViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => "Acknowledgements";

        /// <summary>
        /// Built by joining string literals, with a newline after every entry including the last,
        /// so a view bound to it shows one library per line; a new library needs one more line
        /// ending in a newline.
        /// </summary>
        public string Acknowledgements =>
            "Xamarin.Forms - MIT License\n" +
            "Xamarin.Essentials - MIT License\n" +
            "ReactiveUI - MIT License\n" +
            "Reactive Extensions - MIT License\n" +
            "Xamvvm - MIT License\n" +
            "Realm - Apache License 2.0\n" +
            "Newtonsoft.Json - MIT License\n" +
            "Microsoft.Rest.ClientRuntime - MIT License\n" +
            "Polly - BSD 3-Clause License\n" +
            "Serilog - Apache License 2.0\n" +
            "Humanizer - MIT License\n" +
            "HtmlAgilityPack - MIT License\n" +
            "SkiaSharp - MIT License\n" +
            "FFImageLoading - MIT License\n" +
            "Acr.UserDialogs - MIT License\n" +
            "Rg.Plugins.Popup - MIT License\n" +
            "AiForms.Layouts - MIT License\n" +
            "Plugin.Settings - MIT License\n" +
            "Plugin.Geolocator - MIT License\n" +
            "PCLCrypto - MIT License\n" +
            "App Center - MIT License\n";

        public AcknowledgementsViewModel()
        {
            Title = Strings.PageTitle_Acknowledgements;
            Analytics.RecordEvent(AnalyticsResources.MoreCategory, MoreAnalyticsCategory.AcknowledgementsLicenses);
        }
    }
}
