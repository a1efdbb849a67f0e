/*
 * Page model with an empty constructor, relying entirely on BasePageModelRxUI.
 */
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public class NoticeNavigationViewModel : BasePageModelRxUI
    {
        public NoticeNavigationViewModel()
        {
        }
    }
}
