/*
 * Code-behind for a content view typed to RecentlyViewedViewModel through the reactive base class,
 * with its layout defined in the partial XAML.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Plan;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using Xamvvm;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using System.Reactive.Linq;
using Xamvvm.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using WelvoTec.WelneNor.CrossPlatform.Controls;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{
    public partial class RecentlyViewedView : BaseRxContentView<RecentlyViewedViewModel>
	{
		public RecentlyViewedView()
		{
            // Builds the XAML-defined elements; any code using named controls must run after this
            // call.
            this.InitializeComponent();
		}
	}
}
