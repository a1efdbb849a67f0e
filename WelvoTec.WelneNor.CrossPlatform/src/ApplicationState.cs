/*
 * Records whether the app is in the foreground by writing true or false under the ForegroundState
 * key in the app's Properties.
 */
namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class ApplicationState
    {
        public const string Key = "ForegroundState";

        public static void SetForegroundState(this WelvotecFormsApp app)
        {
            app.Properties[Key] = true;
        }

        public static void SetBackgroundState(this WelvotecFormsApp app)
        {
            app.Properties[Key] = false;
        }
    }
}
