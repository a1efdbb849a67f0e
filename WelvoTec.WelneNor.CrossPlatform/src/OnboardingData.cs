/*
 * Describes one onboarding screen: its feature, texts, images, flags and display order. The
 * background image name is derived from that order.
 */
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform
{
    public class OnboardingData
    {
        public int Order { get; set; }

        public Feature Feature { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string HeroImage { get; set; }

        public string IconImage { get; set; }

        /// <summary>
        /// Cycles through four backgrounds by Order: 1 gives "ob_bg1", 4 gives "ob_bg4", and 5
        /// wraps back to "ob_bg1".
        /// </summary>
        public string BackgroundImage { get => "ob_bg" + (this.Order % 4 == 0 ? 4 : (this.Order % 4)); }

        public bool UpgradeOnly { get; set; }

        public bool BetaOnly { get; set; }

        public bool? HasBeenDisplayedBefore { get; set; }
    }
}
