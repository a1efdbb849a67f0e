/*
 * Builds the item templates for this page's lists, each of which makes a fresh view per item and
 * hands it that item as its view model.
 */
using ReactiveUI.XamForms;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Plan
{
    public partial class PlanJourneyPage : BaseRxContentPage<ViewModels.Plan.PlanJourneyViewModel>
    {
        private static DataTemplate CreatePlanJourneyOptionTemplate()
        {
            // The factory runs once per realized item, so no view instance is shared between rows.
            return new DataTemplate(() =>
            {
                var view = new PlanJourneyOptionView();
                // The "." path binds the whole item as the view model.
                view.SetBinding(ReactiveContentView<ViewModels.Plan.PlanJourneyOptionViewModel>.ViewModelProperty, new Binding("."));
                return view;
            });
        }

        private static DataTemplate CreateRecentlyViewedTemplate()
        {
            return new DataTemplate(() =>
            {
                var view = new RecentlyViewedView();
                view.SetBinding(ReactiveContentView<ViewModels.Plan.RecentlyViewedViewModel>.ViewModelProperty, new Binding("."));
                return view;
            });
        }
    }
}
