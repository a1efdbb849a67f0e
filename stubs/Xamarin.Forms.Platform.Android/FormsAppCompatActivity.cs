// Stand-in for Xamarin.Forms.Platform.Android's activity and helpers, without a screen: LoadApplication makes
// the app current and shows its pages as the renderers do (appearing, disappearing on a new MainPage, a modal
// push or pop, a navigation push or pop, a tab change; each view of a page shown, and each added to it later,
// gets its renderer), the activity's lifecycle runs the app's (start, sleep, resume); the flags, ViewInitialized,
// ExportRenderer, ExportCell and the colour, context and view extensions the app calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using AndroidX.AppCompat.App;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static partial class Forms
    {
        public static string[] Flags { get; private set; } = new string[0];

        public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

        public static void SetFlags(params string[] flags) => Flags = flags;

        internal static void SendViewInitialized(VisualElement view, AView nativeView) => ViewInitialized?.Invoke(view, new ViewInitializedEventArgs { View = view, NativeView = nativeView });
    }

    public class ViewInitializedEventArgs : EventArgs
    {
        public VisualElement View { get; internal set; }
        public AView NativeView { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application _application;
        List<Page> _shown = new List<Page>();
        readonly HashSet<Page> _rendered = new HashSet<Page>();
        bool _stopped;

        public global::Android.Graphics.Color StatusBarColor { get; private set; }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += ApplicationOnPropertyChanged;
            application.ModalPushed += OnNavigated;
            application.ModalPopped += OnNavigated;
            ShowPages();
        }

        void ApplicationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                ShowPages();
        }

        void OnNavigated(object sender, EventArgs e) => ShowPages();

        // The page in front (the top modal page, else MainPage) and the pages it shows (a navigation page's current
        // page, a tabbed page's selected tab) appear; those no longer shown disappear. A push, pop or tab change of
        // a shown page shows the pages anew.
        void ShowPages()
        {
            var shown = new List<Page>();
            for (var page = _application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                shown.Add(Watch(page));
            foreach (var page in _shown.Except(shown).Reverse())
                page.SendDisappearing();
            _shown = shown;
            foreach (var page in shown)
                page.SendAppearing();
        }

        Page Watch(Page page)
        {
            // Its views, and those added to it later, get their renderers on the main thread, where Android makes them.
            lock (_rendered)
            {
                if (_rendered.Add(page))
                {
                    page.DescendantAdded += (sender, e) => OnMainThread(() => Platform.CreateRenderers(e.Element, this));
                    OnMainThread(() => Platform.CreateRenderers(page, this));
                }
            }
            if (page is NavigationPage navigation)
            {
                navigation.Pushed -= OnNavigated;
                navigation.Pushed += OnNavigated;
                navigation.Popped -= OnNavigated;
                navigation.Popped += OnNavigated;
                navigation.PoppedToRoot -= OnNavigated;
                navigation.PoppedToRoot += OnNavigated;
            }
            else if (page is MultiPage<Page> tabs)
            {
                tabs.CurrentPageChanged -= OnNavigated;
                tabs.CurrentPageChanged += OnNavigated;
            }
            return page;
        }

        static void OnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }

        public void SetStatusBarColor(global::Android.Graphics.Color color) => StatusBarColor = color;

        protected override void OnStart()
        {
            base.OnStart();
            if (_stopped)
                _application?.SendResume();
            else
                _application?.SendStart();
            _stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _stopped = true;
            _application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            if (_application != null)
            {
                _application.PropertyChanged -= ApplicationOnPropertyChanged;
                _application.ModalPushed -= OnNavigated;
                _application.ModalPopped -= OnNavigated;
            }
            base.OnDestroy();
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public static class ContextExtensions
    {
        public static double FromPixels(this global::Android.Content.Context self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;

        public static float ToPixels(this global::Android.Content.Context self, double dp) => (float)(dp * self.Resources.DisplayMetrics.Density);
    }

    public static class ViewExtensions
    {
        public static void RemoveFromParent(this AView view) => view?.Parent?.RemoveView(view);
    }

    public static class ResourceManager
    {
        /// <summary>
        /// The app's drawable of that file name (resources are not loaded: a drawable that stands for it).
        /// </summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(this global::Android.Content.Context context, string name) => new global::Android.Graphics.Drawables.Drawable();
    }
}
