/*
 * Content page whose view model type is DebugViewModel; the constructor loads the page's XAML
 * layout.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
    using Xamarin.Forms.Xaml;

    public partial class DebugPage : BaseRxContentPage<DebugViewModel>
    {
        public DebugPage()
        {
            // Builds the controls declared in the XAML, so it must run before they are used.
            this.InitializeComponent();
        }
    }
}
