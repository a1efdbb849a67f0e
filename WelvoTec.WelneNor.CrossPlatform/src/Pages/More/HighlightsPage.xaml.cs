/*
 * Code-behind for a full-screen page of paged highlights, with a dot row that shows the current
 * page and a skip/complete button pair. The constructor hides the iOS safe area and the navigation
 * bar, attaches a swipe listener that calls back into this page, and hides one dot unless beta
 * features are enabled. SetupSubscriptions drives the controls from the view model: IsLast toggles
 * the skip text, the complete button and the dots, Index picks the highlighted dot, and three
 * image properties set theme-aware image sources. Swipes are forwarded to the view model's swipe
 * commands.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.Gestures;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamvvm;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using VisualElement = Xamarin.Forms.VisualElement;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class HighlightsPage : BaseRxContentPage<HighlightsViewModel>, ISwipeCallback
    {
        public HighlightsPage()
        {
            InitializeComponent();

            // Turning the iOS safe area off lets the content draw under the status bar and other
            // system areas instead of being inset.
            On<iOS>().SetUseSafeArea(false);
            Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // The page passes itself as the ISwipeCallback, so swipes detected on swipeGrid arrive
            // in onLeftSwipe and onRightSwipe below. The listener is not kept in a field.
            var listener = new SwipeListener(swipeGrid, this);

            var appSettings = XamvvmIoC.Resolve<IAppSettingsService>();
            // Only dot8 depends on this setting. The Index handler still highlights dot8 when
            // Index is 8, but the dot stays invisible.
            if (!appSettings.ShowBetaFeatures())
            {
                dot8.IsVisible = false;
            }
        }

        protected override void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
            // On the last page the skip text becomes a single space rather than being removed, so
            // the button keeps its place in the layout. SkippedCommand stays bound below, so
            // tapping that blank area still runs it.
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    if (x)
                    {
                        skipButton.Text = " ";
                    }
                    else
                    {
                        skipButton.Text = Strings.Onboarding_Skip_Title;
                    }
                })
                .DisposeWith(eventSubscriptions);

            // BindCommand ties the button's taps to SkippedCommand and also follows the command's
            // ability to run.
            this.BindCommand(ViewModel, vm => vm.SkippedCommand, v => v.skipButton)
                .DisposeWith(eventSubscriptions);

            // The complete button appears only on the last page, the reverse of the dots binding
            // below.
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.completeButton.IsVisible)
                    .DisposeWith(eventSubscriptions);

            this.BindCommand(ViewModel, vm => vm.CompleteCommand, v => v.completeButton)
                .DisposeWith(eventSubscriptions);

            // The inverted IsLast value hides the dot row on the last page and shows it on every
            // other page.
            this.WhenAnyValue(x => x.ViewModel.IsLast)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Select(x => !x)
                    .BindTo(this, v => v.dots.IsVisible)
                    .DisposeWith(eventSubscriptions);

            // On each Index change, all nine dots are first reset to the unselected look, and then
            // at most one is highlighted. Without the reset, earlier highlights would stay lit.
            // For example, going from Index 2 to 3 clears dot2 and then gives dot3 the header
            // colours.
            this.WhenAnyValue(x => x.ViewModel.Index)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    // On iOS an unselected dot is transparent. On other platforms it takes the
                    // border colour for the current light or dark theme.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        dot1.BackgroundColor = Color.Transparent;
                        dot2.BackgroundColor = Color.Transparent;
                        dot3.BackgroundColor = Color.Transparent;
                        dot4.BackgroundColor = Color.Transparent;
                        dot5.BackgroundColor = Color.Transparent;
                        dot6.BackgroundColor = Color.Transparent;
                        dot7.BackgroundColor = Color.Transparent;
                        dot8.BackgroundColor = Color.Transparent;
                        dot9.BackgroundColor = Color.Transparent;
                    }
                    else
                    {
                        // SetAppThemeColor stores both the light and the dark colour, so the dot
                        // follows later theme switches without this handler running again.
                        dot1.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot2.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot3.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot4.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot5.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot6.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot7.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot8.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                        dot9.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-border"],
                                             (Color)Colors.Instance["dark-border"]);
                    }

                    // Only values 1 to 8 highlight a dot. dot9 has no case, so at Index 9, 0 or
                    // any other value all dots stay in the unselected look.
                    switch (x)
                    {
                        // Index is matched one-based: Index 1 highlights dot1.
                        case 1:
                            dot1.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 2:
                            dot2.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 3:
                            dot3.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 4:
                            dot4.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 5:
                            dot5.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 6:
                            dot6.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 7:
                            dot7.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                        case 8:
                            dot8.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Colors.Instance["light-header"],
                                                 (Color)Colors.Instance["dark-header"]);
                            break;
                    }
                })
                .DisposeWith(eventSubscriptions);

            // The emitted BackgroundImage value is not used. It only triggers a reread of
            // BackgroundImageLight and BackgroundImageDark, so changing those two alone does not
            // update the image.
            this.WhenAnyValue(x => x.ViewModel.BackgroundImage)
                 .ObserveOn(RxApp.MainThreadScheduler)
                 .Subscribe(x =>
                 {
                     // Both theme variants are given, so the image source follows theme changes by
                     // itself.
                     backgroundImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.BackgroundImageLight, ViewModel.BackgroundImageDark);
                 })
                 .DisposeWith(eventSubscriptions);

            // As with the background, HeroImage only triggers the update, and the light and dark
            // variants are read from the view model.
            this.WhenAnyValue(x => x.ViewModel.HeroImage)
                 .ObserveOn(RxApp.MainThreadScheduler)
                 .Subscribe(x =>
                 {
                     heroImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.HeroImageLight, ViewModel.HeroImageDark);
                 })
                 .DisposeWith(eventSubscriptions);

            // IconImage likewise only triggers a reread of IconImageLight and IconImageDark.
            this.WhenAnyValue(x => x.ViewModel.IconImage)
                 .ObserveOn(RxApp.MainThreadScheduler)
                 .Subscribe(x =>
                 {
                     iconImage.SetOnAppTheme<FileImageSource>(Image.SourceProperty, ViewModel.IconImageLight, ViewModel.IconImageDark);
                 })
                 .DisposeWith(eventSubscriptions);
        }

        /// <inheritdoc />
        public void onLeftSwipe(View view)
        {
            // A ReactiveCommand's Execute returns an observable that does nothing until
            // subscribed, so the empty Subscribe is what actually runs the command.
            ViewModel.SwipeLeftCommand.Execute().Subscribe();
        }

        /// <inheritdoc />
        public void onRightSwipe(View view)
        {
            // The right swipe mirrors the left one and needs the same Subscribe to run
            // SwipeRightCommand.
            ViewModel.SwipeRightCommand.Execute().Subscribe();
        }
    }
}
