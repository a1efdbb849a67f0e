using WelvoTec.WelneNor.CrossPlatform.Gestures;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
	public partial class HighlightsPage : BaseRxContentPage<HighlightsViewModel>, ISwipeCallback
	{
	}
}
