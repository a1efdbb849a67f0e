using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace WelvoTec.WelneNor.CrossPlatform.Controls.Base
{
    /// <summary>
    /// Popup shown over the current page. Its subscriptions are set up each time it appears and,
    /// with AggresiveDisposable, disposed each time it disappears.
    /// </summary>
    public abstract class ModalPopupPage : PopupPage, IDisposable
    {
        private CompositeDisposable _eventSubscriptions;

        public bool AggresiveDisposable { get; set; }

        public bool IsDarkMode { get; set; }

        public Task Show() => PopupNavigation.Instance.PushAsync(this);

        /// <summary>
        /// Does nothing while the popup is not shown.
        /// </summary>
        public Task Dismiss() => PopupNavigation.Instance.PopupStack.Contains(this) ? PopupNavigation.Instance.RemovePageAsync(this) : Task.CompletedTask;

        /// <summary>
        /// Shows the popup and dismisses it after the given time.
        /// </summary>
        public virtual async Task ShowFor(int milliseconds)
        {
            await Show();
            await Task.Delay(milliseconds);
            await Dismiss();
        }

        public void Dispose()
        {
            _eventSubscriptions?.Dispose();
            _eventSubscriptions = null;
        }

        protected virtual void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _eventSubscriptions?.Dispose();
            _eventSubscriptions = new CompositeDisposable();
            SetupSubscriptions(_eventSubscriptions);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (AggresiveDisposable)
            {
                Dispose();
            }
        }
    }
}
