/*
 * Code-behind for a Xamarin.Forms page typed to AcknowledgementsViewModel, whose constructor does
 * nothing beyond building the page's XAML-declared layout.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamvvm;
using Xamarin.Forms;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Linq;
using System.Reactive;
using FFImageLoading.Svg.Forms;
namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class AcknowledgementsPage : BaseRxContentPage<AcknowledgementsViewModel>
    {
        public AcknowledgementsPage()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
