/*
 * Page that transforms its view for a modal view model, given a CompositeDisposable that holds its
 * event subscriptions.
 */
using System.Reactive.Disposables;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IModalPage
    {
        void TransformView(CompositeDisposable eventSubscriptions, IModalViewModel viewModel);
    }
}
