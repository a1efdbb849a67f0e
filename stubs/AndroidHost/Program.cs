// Stand-in for the Android system starting the app on a phone of the network's region (its time zone and an
// English (Australia) culture): it creates the application and the launcher activity that the app declares
// ([Application], [Activity(MainLauncher = true)]), runs their lifecycle (OnCreate, OnStart, OnResume) and
// prints the page shown and its text. Given the API server's URL, it first stores it as the app's Endpoint
// setting, as a provisioned device would.
//   dotnet run --project stubs/AndroidHost [-- http://127.0.0.1:5080/]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using WelvoTec.WelneNor.Data;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace AndroidHost
{
    public static class Host
    {
        public static int Main(string[] args)
        {
            AsAPhoneOfTheRegion();
            var activity = Start(args.FirstOrDefault(), Console.Out);
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            return 0;
        }

        /// <summary>
        /// Makes this process a phone of the network's region (network.json's UtcOffsetHours 10): its clock in
        /// Brisbane's time zone (UTC+10, no daylight saving) and its culture that of the device's locale, as Android
        /// gives them to the app.
        /// </summary>
        public static void AsAPhoneOfTheRegion()
        {
            Environment.SetEnvironmentVariable("TZ", "Australia/Brisbane");
            TimeZoneInfo.ClearCachedData();
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(Java.Util.Locale.Default.ToString().Replace('_', '-'));
        }

        /// <summary>
        /// Starts the app and prints what it shows; returns its running activity.
        /// </summary>
        public static Activity Start(string apiUrl, TextWriter output)
        {
            if (!string.IsNullOrEmpty(apiUrl))
                StoreEndpoint(apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/");

            var types = typeof(WelvoTec.WelneNor.Droid.MainApplication).Assembly.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var activityType = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            var application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();

            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = new Intent(application, activityType) { Action = "android.intent.action.MAIN" };
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();

            // What the app posted to its main thread runs before the screen is read.
            Thread.Sleep(500);
            Device.InvokeOnMainThreadAsync(() => Print(Xamarin.Forms.Application.Current.MainPage, output)).Wait();
            return activity;
        }

        static void StoreEndpoint(string url)
        {
            var repository = new Repository();
            using (var transaction = repository.Transaction())
            {
                repository.DeleteAll<Endpoint>();
                repository.Insert(new Endpoint { CaldarelUrl = url });
                transaction.Commit();
            }
        }

        /// <summary>
        /// The page in front: the top modal page, else the current page of navigation and tabs.
        /// </summary>
        public static Page Shown(Page page)
        {
            page = page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                page = container.CurrentPage;
            return page;
        }

        static void Print(Page mainPage, TextWriter output)
        {
            var page = Shown(mainPage);
            output.WriteLine($"Page: {page?.GetType().Name} \"{page?.Title}\"");
            if (page != null)
                PrintText(page, output);
        }

        static void PrintText(Element element, TextWriter output)
        {
            var text = element switch
            {
                Label label => label.FormattedText?.ToString() ?? label.Text,
                Button button => button.Text,
                Entry entry => entry.Text ?? entry.Placeholder,
                _ => null
            };
            if (!string.IsNullOrWhiteSpace(text) && (element as VisualElement)?.IsVisible != false)
                output.WriteLine($"  {text}");
            foreach (var child in ((IElementController)element).LogicalChildren)
                PrintText(child, output);
        }
    }
}
