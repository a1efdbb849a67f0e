/*
 * Sets up a plan-itinerary page that draws a trip on a map and keeps the map in step with a
 * scrolling sheet of items below it. When the page activates, it draws and centers the map through
 * the injected controller, lifts the map on each sheet scroll, and redraws the trip whenever the
 * view model publishes new sheet items. Tapping an item animates the map to that item's region.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static WelvoTec.WelneNor.CrossPlatform.App;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanItineraryPage : BaseRxContentPage<PlanItineraryViewModel>
    {
        public PlanItineraryPage(PlanPageController controller)
        {
            InitializeComponent();
            PlanItineraryMapView.TranslationX = 8;

            // Subscriptions made here end when the page deactivates, and the whole block runs
            // again on each activation, so the map is drawn and centered again each time.
            WhenActivated(disposables =>
            {
                controller.DrawToMap(PlanItineraryMapView);
                controller.CenterMap(PlanItineraryMapView);
                // Clears any lift left over from scrolling during an earlier activation.
                PlanItineraryMapView.TranslationY = 0;

                Observable.FromEventPattern<ItemsViewScrolledEventArgs>(
                        h => PlanItinerarySheetItemsCollectionView.Scrolled += h,
                        h => PlanItinerarySheetItemsCollectionView.Scrolled -= h)
                    .Subscribe(e =>
                    {
                        // The lift depends only on the measured template height, not on how far
                        // the sheet scrolled. When the small button font size is 25, a further 50
                        // is subtracted.
                        if (Device.GetNamedSize(NamedSize.Small, typeof(Button)) == 25)
                        {
                            // LoadTemplate builds a fresh, unlaid-out view each time, so its
                            // height is measured here rather than read from Height.
                            PlanItineraryMapView.TranslationY = 0 - ((View)PlanItinerarySheetItemsCollectionView.ItemTemplate.LoadTemplate()).Measure(PlanItinerarySheetItemsCollectionView.Width, double.PositiveInfinity).Request.Height - 50;
                        }
                        else
                        {
                            // For example, an item measuring 120 tall moves the map to -120, or to
                            // -170 in the branch above.
                            PlanItineraryMapView.TranslationY = 0 - ((View)PlanItinerarySheetItemsCollectionView.ItemTemplate.LoadTemplate()).Measure(PlanItinerarySheetItemsCollectionView.Width, double.PositiveInfinity).Request.Height;
                        }
                    })
                    .DisposeWith(disposables);

                ViewModel.SheetItemsForPageScroll.Subscribe(items =>
                {
                    // Clearing first stops the new trip from being drawn over the previous one.
                    ViewModel.ClearTrip(PlanItineraryMapView);
                    ViewModel.DrawTrip(PlanItineraryMapView, items);
                }).DisposeWith(disposables);
            });
        }

        void Handle_Fare_Tapped(object sender, EventArgs e)
        {
            // Held in the page-level Disposables, not the activation ones.
            ViewModel.GoToFareCategoriesPage.Execute().Subscribe().DisposeWith(Disposables);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The else-if belongs to the inner if, and it only runs on iOS. If neither condition
            // holds, the margin is left as it was.
            if (Device.RuntimePlatform == Device.iOS)
                if (Device.GetNamedSize(NamedSize.Small, typeof(Button)) == 25)
                {
                    PlanItinerarySheetItemsCollectionView.Margin = new Thickness(30, 0, 30, 100);
                }
                else if (height >= 700)
                {
                    PlanItinerarySheetItemsCollectionView.Margin = new Thickness(20, 0, 20, 185);
                }
        }

        async void OnItemTapped(object sender, EventArgs e)
        {
            var itemView = (PlanItinerarySheetItemView)sender;
            // For example, a 90-tall item on an 820-tall page with font size 25 gives a bottom
            // padding of 140.
            var bottomPadding = Device.GetNamedSize(NamedSize.Small, typeof(Button)) == 25 && Height >= 815
                ? itemView.Height + 50
                : itemView.Height;
            // The top padding reuses the map's own top margin, truncated to an int.
            await PlanItineraryMapView.AnimateToRegionSpan(
                itemView.ViewModel.CurrentHintMapRegion,
                new Thickness(15, (int)PlanItineraryMapView.Margin.Top, 15, (int)bottomPadding),
                2);
        }
    }
}
