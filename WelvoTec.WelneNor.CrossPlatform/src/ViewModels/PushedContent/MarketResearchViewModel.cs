/*
 * Holds the campaign id, title and link for a market-research alert opened from a push
 * notification, and titles the page with the alert heading. CreateParameters packs the three
 * values into an anonymous object whose property names match Init's parameter names. Init stores
 * the values and records an analytics event.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Resources;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent
{
    public class MarketResearchViewModel : BaseRxViewModel
    {
        public override string AnalyticsTitle => string.Empty;

        public MarketResearchViewModel()
        {
            Title = Strings.PushAlert_MarketResearch_AlertTitle;
        }

        [Reactive]
        public int CampaignId { get; set; }

        [Reactive]
        public string CampaignUrl { get; set; }

        [Reactive]
        public string CampaignTitle { get; set; }

        public static object CreateParameters(int campaignId, string campaignTitle, string campaignUrl)
        {
            return new
            {
                CampaignId = campaignId,
                CampaignTitle = campaignTitle,
                CampaignUrl = campaignUrl
            };
        }

        public void Init(int campaignId, string campaignTitle, string campaignUrl) 
        {
            CampaignId = campaignId;
            CampaignTitle = campaignTitle;
            CampaignUrl = campaignUrl;
            // The event is logged under the market-research category with the campaign id as its
            // label, so every Init call counts as one opening from a push.
            Analytics.RecordEvent(AnalyticsResources.MarketResearchCategory, "Opened From Push", campaignId.ToString());
        }
   }
}
