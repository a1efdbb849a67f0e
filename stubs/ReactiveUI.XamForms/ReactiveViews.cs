// Stand-in for ReactiveUI.XamForms: pages, views and cells whose bindable ViewModel is kept in step
// with BindingContext in both directions; and ReactiveUI's removed IActivatable marker.
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    static class ViewModelProperty
    {
        // Setting ViewModel sets BindingContext; OnBindingContextChanged sets ViewModel back.
        public static BindableProperty Create<TViewModel, TView>() => BindableProperty.Create(nameof(IViewFor.ViewModel), typeof(TViewModel), typeof(TView), null,
            BindingMode.OneWay, propertyChanged: (view, oldValue, newValue) => view.BindingContext = newValue);
    }

    public class ReactiveContentPage<TViewModel> : ContentPage, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<TViewModel, ReactiveContentPage<TViewModel>>();

        public TViewModel ViewModel { get => (TViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (TViewModel)value; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    public class ReactiveContentView<TViewModel> : ContentView, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<TViewModel, ReactiveContentView<TViewModel>>();

        public TViewModel ViewModel { get => (TViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (TViewModel)value; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    public class ReactiveViewCell<TViewModel> : ViewCell, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<TViewModel, ReactiveViewCell<TViewModel>>();

        public TViewModel ViewModel { get => (TViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (TViewModel)value; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    public class ReactiveNavigationPage<TViewModel> : NavigationPage, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<TViewModel, ReactiveNavigationPage<TViewModel>>();

        public ReactiveNavigationPage()
        {
        }

        public ReactiveNavigationPage(Page root) : base(root)
        {
        }

        public TViewModel ViewModel { get => (TViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (TViewModel)value; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }
}

namespace ReactiveUI
{
    public interface IActivatable
    {
    }
}
