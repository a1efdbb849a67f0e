/*
 * Drawer entry contract: a settable icon and a command whose parameter is a drawer item,
 * completing with Unit.
 */
using ReactiveUI;
using System.Reactive;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.More
{
    public interface IMoreDrawerItemViewModel
    {
        string Icon { get; set; }

        ReactiveCommand<IMoreDrawerItemViewModel, Unit> NavigationCommand { get; }
    }
}
