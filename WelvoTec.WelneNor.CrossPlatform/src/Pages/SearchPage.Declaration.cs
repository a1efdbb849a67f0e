using System.Reactive.Linq;

using FFImageLoading.Svg.Forms;

using ReactiveUI;

using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class SearchPage : BaseRxContentPage<SearchViewModel>, IModalPage
    {
    }
}
