// Stand-in for Xamarin.Forms.Platform.Android's activity and helpers, without a screen: LoadApplication makes
// the app current and shows its MainPage (appearing, disappearing), the activity's lifecycle runs the app's
// (start, sleep, resume); the flags, ViewInitialized, ExportRenderer and the colour, context and view
// extensions the app calls.
using System;
using System.ComponentModel;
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
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application _application;
        Page _shown;
        bool _stopped;

        public global::Android.Graphics.Color StatusBarColor { get; private set; }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += ApplicationOnPropertyChanged;
            ShowMainPage();
        }

        void ApplicationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                ShowMainPage();
        }

        void ShowMainPage()
        {
            _shown?.SendDisappearing();
            _shown = _application.MainPage;
            _shown?.SendAppearing();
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
                _application.PropertyChanged -= ApplicationOnPropertyChanged;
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
