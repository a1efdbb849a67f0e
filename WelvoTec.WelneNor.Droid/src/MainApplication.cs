/*
 * Registers the application for activity lifecycle callbacks and keeps the CurrentActivity plugin
 * pointed at the activity most recently created, started or resumed. The pause, stop, destroy and
 * save-state callbacks do nothing.
 */
using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace WelvoTec.WelneNor.Droid
{

	[Application(Debuggable = false)]
	public class MainApplication : Application, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Constructor that takes a JNI handle and ownership, which Android uses to create the
		/// managed Application object.
		/// </summary>
		public MainApplication(System.IntPtr handle, JniHandleOwnership transer)
	  : base(handle, transer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterActivityLifecycleCallbacks(this);
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}
		public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity)
		{
		}

		public void OnActivityPaused(Activity activity)
		{
		}

		public void OnActivityResumed(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState)
		{
		}

		public void OnActivityStarted(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityStopped(Activity activity)
		{
		}

	}
}
