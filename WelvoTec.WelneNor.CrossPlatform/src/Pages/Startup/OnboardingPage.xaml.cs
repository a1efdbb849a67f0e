/*
 * Code-behind for the onboarding screen, which shows a sequence of pages driven by its view model.
 * The constructor hides the navigation chrome, routes swipes on swipeGrid back to this page, and
 * hides indicator dots beyond the onboarding item count. SetupSubscriptions then ties the view
 * model's IsLast, Index and image properties to the buttons, dots and images. Left and right
 * swipes run the view model's swipe commands, which in turn change those observed properties.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Gestures;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingPage : ISwipeCallback {
        public OnboardingPage() {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            // The listener is not kept in a field; it reports gestures by calling this page's
            // onLeftSwipe and onRightSwipe through ISwipeCallback.
            new SwipeListener(swipeGrid, this);

            // The checks cascade so that a count of 2 hides dot3 and dot4 and leaves dot1 and
            // dot2; a count of 0 or 1 hides dot2 to dot4, and dot1 is never hidden here.
            var filterCount = XamvvmIoC.Resolve<Interfaces.IOnboardingService>().GetCurrentOnboardingDataCount(false);
            if(filterCount < 4)
                dot4.IsVisible = false;
            if(filterCount < 3)
                dot3.IsVisible = false;
            if(filterCount < 2)
                dot2.IsVisible = false;
        }

        /// <summary>
        /// Every subscription is added to eventSubscriptions so they are released together, and
        /// each observes on the main thread because it changes views.
        /// </summary>
        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions) {
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => {
                        // On the last page the skip button keeps a single-space text rather than
                        // being hidden, so it stays bound to SkippedCommand.
                        if(x)
                            skipButton.Text = " ";
                        else
                            skipButton.Text = Strings.Onboarding_Skip_Title;
                    })
                .DisposeWith(eventSubscriptions);
            this
                .BindCommand(ViewModel, vm => vm.SkippedCommand, v => v.skipButton)
                .DisposeWith(eventSubscriptions);
            // The complete button is shown only on the last page; DistinctUntilChanged skips
            // repeated equal values.
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .BindTo(this, v => v.completeButton.IsVisible)
                .DisposeWith(eventSubscriptions);
            this
                .BindCommand(ViewModel, vm => vm.CompleteCommand, v => v.completeButton)
                .DisposeWith(eventSubscriptions);
            // The dots take the opposite visibility, disappearing once the last page is reached.
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => !x)
                .BindTo(this, v => v.dots.IsVisible)
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.ViewModel.Index)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => {
                        // All four dots are reset first, to transparent on iOS or to the theme
                        // border colours elsewhere, so that only the current dot is highlighted
                        // afterwards.
                        if (Device.RuntimePlatform == Device.iOS) {
                            dot1.BackgroundColor = Color.Transparent;
                            dot2.BackgroundColor = Color.Transparent;
                            dot3.BackgroundColor = Color.Transparent;
                            dot4.BackgroundColor = Color.Transparent;
                        } else {
                            dot1.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-border"],
                                (Color) Colors.Instance["dark-border"]);
                            dot2.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-border"],
                                (Color) Colors.Instance["dark-border"]);
                            dot3.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-border"],
                                (Color) Colors.Instance["dark-border"]);
                            dot4.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-border"],
                                (Color) Colors.Instance["dark-border"]);
                        }

                        // Only an Index of 1, 2 or 3 highlights a dot; for example Index 2 gives
                        // dot2 the header colour, while any other value leaves every dot in its
                        // reset colour.
                        if(x == 1)
                            dot1.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-header"],
                                (Color) Colors.Instance["dark-header"]);
                        else if(x == 2)
                            dot2.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-header"],
                                (Color) Colors.Instance["dark-header"]);
                        else if(x == 3)
                            dot3.SetAppThemeColor(BackgroundColorProperty, (Color) Colors.Instance["light-header"],
                                (Color) Colors.Instance["dark-header"]);
                    })
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.ViewModel.BackgroundImage)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => {
                        // The emitted value is ignored; the light and dark variants are read from
                        // the view model so the image follows the app theme.
                        backgroundImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.BackgroundImageLight,
                            ViewModel.BackgroundImageDark);
                    })
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.ViewModel.HeroImage)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => {
                        // Same pattern as the background image, using the hero light and dark
                        // variants.
                        heroImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.HeroImageLight,
                            ViewModel.HeroImageDark);
                    })
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.ViewModel.IconImage)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    x => {
                        // Same pattern again for the icon light and dark variants.
                        iconImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.IconImageLight,
                            ViewModel.IconImageDark);
                    })
                .DisposeWith(eventSubscriptions);
        }

        public void onLeftSwipe(View view) {
            // ReactiveCommand.Execute returns a cold observable, so the command only runs once it
            // is subscribed; its result is discarded.
            ViewModel.SwipeLeftCommand.Execute().Subscribe();
        }

        public void onRightSwipe(View view) {
            // Same as the left swipe, but for SwipeRightCommand.
            ViewModel.SwipeRightCommand.Execute().Subscribe();
        }
    }
}
