using Android.Content;

namespace WelvoTec.WelneNor.Droid.Receivers
{
    /// <summary>
    /// Opens the app with the campaign of a tapped market research notification.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class MarketResearchOpenAppReceiver : OpenAppReceiver
    {
        protected override void AddExtras(Intent received, Intent openIntent)
        {
            openIntent.PutExtra("CampaignId", received.GetIntExtra("CampaignId", 0));
            openIntent.PutExtra("Title", received.GetStringExtra("Title"));
            openIntent.PutExtra("Url", received.GetStringExtra("Url"));
        }
    }
}
