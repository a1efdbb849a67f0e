/*
 * Keeps the details of a received push notification (a notice id, a campaign id, a campaign title
 * and a campaign URL) in the Properties dictionary of the current Xamarin.Forms application, so
 * other code can store them and read them back later. Each value has a setter and getter pair that
 * share a private key constant. Nothing is stored while Application.Current is null, and nothing
 * is read then either.
 */
namespace WelvoTec.WelneNor.CrossPlatform
{
    public static class AndroidPushNotificationData
    {
        /// <summary>
        /// These are the key names in Application.Current.Properties; a setter and its getter must
        /// use the same constant, or the getter returns null.
        /// </summary>
        private const string NoticeIdKey = "NoticeId";
        private const string CampaignIdKey = "CampaignId";
        private const string CampaignTitleKey = "CampaignTitle";
        private const string CampaignUrlKey = "CampaignUrl";

        public static void SetNoticeId(int? noticeId)
        {
            if (Xamarin.Forms.Application.Current != null)
            {
                // Passing null writes a null entry rather than removing the key, so GetNoticeId
                // then finds the key and returns null through the cast.
                Xamarin.Forms.Application.Current.Properties[NoticeIdKey] = noticeId;
            }
        }

        public static int? GetNoticeId()
        {
            // Returns null both when no application exists and when the id was never set; the cast
            // expects the stored value to be an int or null, as SetNoticeId writes it.
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Properties.ContainsKey(NoticeIdKey))
            {
                return (int?)Xamarin.Forms.Application.Current.Properties[NoticeIdKey];
            }
            return null;
        }

        public static void SetCampaignId(int? campaignId)
        {
            if (Xamarin.Forms.Application.Current != null)
            {
                Xamarin.Forms.Application.Current.Properties[CampaignIdKey] = campaignId;
            }
        }

        public static int? GetCampaignId()
        {
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Properties.ContainsKey(CampaignIdKey))
            {
                return (int?)Xamarin.Forms.Application.Current.Properties[CampaignIdKey];
            }
            return null;
        }

        public static void SetCampaignTitle(string campaignTitle)
        {
            if (Xamarin.Forms.Application.Current != null)
            {
                Xamarin.Forms.Application.Current.Properties[CampaignTitleKey] = campaignTitle;
            }
        }

        public static string GetCampaignTitle()
        {
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Properties.ContainsKey(CampaignTitleKey))
            {
                return (string)Xamarin.Forms.Application.Current.Properties[CampaignTitleKey];
            }
            return null;
        }

        public static void SetCampaignUrl(string campaignUrl)
        {
            if (Xamarin.Forms.Application.Current != null)
            {
                Xamarin.Forms.Application.Current.Properties[CampaignUrlKey] = campaignUrl;
            }
        }

        public static string GetCampaignUrl()
        {
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Properties.ContainsKey(CampaignUrlKey))
            {
                return (string)Xamarin.Forms.Application.Current.Properties[CampaignUrlKey];
            }
            return null;
        }
    }
}
