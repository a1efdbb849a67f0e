/*
 * Builds the disruption page's view in code: a scroll view holding a grid with two hidden notice
 * sections (current and upcoming), each a bold translated title above a repeater with its own
 * notice template, then an activity indicator bound to IsLoading. Colors and styles come from
 * FindResource, which checks the page's resources, merged with the default theme, before the
 * application's.
 */
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common
{
    public partial class DisruptionListPage : BaseRxContentPage<DisruptionListViewModel>
    {
        /// <summary>
        /// Both sections start hidden.
        /// </summary>
        private StackLayout CurrentNoticesStack, UpcomingNoticesStack;
        private RepeaterControl CurrentNoticesRepeater, UpcomingNoticesRepeater;
        private Label currentNoticesTitleLabel, upcomingTitle;

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary { MergedWith = typeof(Themes.Default) };
            Resources = resources;

            var headerTitleLabel = new Style(typeof(Label))
            {
                BasedOn = FindResource<Style>("ListHeaderTitleLabel")
            };
            headerTitleLabel.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Key") });
            resources.Add("headerTitleLabel", headerTitleLabel);

            this.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                FindResource<Color>("light-background"),
                FindResource<Color>("dark-background"));

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            CurrentNoticesStack = new StackLayout();
            Grid.SetRow(CurrentNoticesStack, 1);
            CurrentNoticesStack.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                FindResource<Color>("light-background-alt"),
                FindResource<Color>("dark-background-card"));
            CurrentNoticesStack.IsVisible = false;

            currentNoticesTitleLabel = CreateTitleLabel("DisruptionPage_Current_Title");
            CurrentNoticesStack.Children.Add(currentNoticesTitleLabel);

            CurrentNoticesRepeater = new RepeaterControl();
            CurrentNoticesRepeater.SetValue(RepeaterControl.ItemTemplateProperty, CreateRouteServiceNoticesTemplate());
            CurrentNoticesStack.Children.Add(CurrentNoticesRepeater);
            grid.Children.Add(CurrentNoticesStack);

            UpcomingNoticesStack = new StackLayout();
            Grid.SetRow(UpcomingNoticesStack, 2);
            UpcomingNoticesStack.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                FindResource<Color>("light-background-alt"),
                FindResource<Color>("dark-background-card"));
            UpcomingNoticesStack.IsVisible = false;

            upcomingTitle = CreateTitleLabel("DisruptionPage_Upcoming_Title");
            UpcomingNoticesStack.Children.Add(upcomingTitle);

            UpcomingNoticesRepeater = new RepeaterControl();
            UpcomingNoticesRepeater.SetValue(RepeaterControl.ItemTemplateProperty, CreateRouteServiceNoticesTemplate());
            UpcomingNoticesStack.Children.Add(UpcomingNoticesRepeater);
            grid.Children.Add(UpcomingNoticesStack);

            var contentStack = new StackLayout();
            contentStack.Children.Add(grid);

            var loadingStack = new StackLayout { Padding = new Thickness(12) };
            var activityIndicator = new ActivityIndicator
            {
                Style = FindResource<Style>("ActivityIndicatorStyle")
            };
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            AutomationProperties.SetIsInAccessibleTree(activityIndicator, false);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingStack.Children.Add(activityIndicator);
            contentStack.Children.Add(loadingStack);

            Content = new ScrollView { Content = contentStack };
        }

        private Label CreateTitleLabel(string textKey)
        {
            // Text is set once from the translation, not bound.
            var label = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null)
            };
            label.SetAppThemeColor(Label.TextColorProperty,
                FindResource<Color>("light-text-alt"),
                FindResource<Color>("dark-header"));
            label.FontAttributes = FontAttributes.Bold;
            label.Margin = new Thickness(20, 10, 0, 10);
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            return label;
        }

        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A stored value of another type throws InvalidCastException here.
                return (T)value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }

            // Reached when neither dictionary holds the key.
            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}
