/*
 * Tabbed page base that exposes a typed ViewModel as a bindable property kept in step with
 * BindingContext, so ReactiveUI bindings through IViewFor and Xamarin bindings see the same
 * object. Setting BindingContext updates ViewModel, and a changed ViewModel is written back as the
 * BindingContext.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamvvm;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Controls;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class BaseRxTabbedPage<TViewModel> : ExtendedTabbedPage, IBasePageRxUI<TViewModel>, IViewFor<TViewModel>, IViewFor, IActivatable
        where TViewModel : BasePageModelRxUI, IBasePageModel, INotifyPropertyChanged
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel),
        typeof(TViewModel),
        typeof(ExtendedTabbedPage),
        default(TViewModel),
        BindingMode.OneWay,
        propertyChanged: OnViewModelChanged);

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Unlike the typed setter, a value of another type throws InvalidCastException here;
            // null is accepted.
            set => ViewModel = (TViewModel)value;
        }

        public BaseRxTabbedPage()
        {
            this.On<iOS>().SetUseSafeArea(true);

            // Puts the tab bar at the bottom of the screen on Android.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A context that is not a TViewModel makes ViewModel null.
            ViewModel = BindingContext as TViewModel;
        }

        static void OnViewModelChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            bindableObject.BindingContext = newValue;
        }
    }
}
