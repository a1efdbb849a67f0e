/*
 * Code-behind for a XAML view typed to FavouriteItemViewModel through BaseRxContentView; its only
 * job is to load its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelvoTec.WelneNor.CrossPlatform.Themes;

using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
	public partial class FavouriteGroupFooterView : BaseRxContentView<FavouriteItemViewModel>
	{
		public FavouriteGroupFooterView()
		{
			// Builds the elements declared in the paired XAML, which must exist before any named
			// element is used.
			InitializeComponent();
		}
	}
}
