using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.i18n;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class MorePage : BaseRxContentPage<ViewModels.More.MoreViewModel>
    {
        private ListView moreList;
        private Image welvoTecLogo, qldGovLogo;
        private Label appTitleLabel, appVersionLabel, betaEndpointLabel, copyrightLabel;
        private ExtendedButton termsButton, ackButton;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                MergedWith = typeof(Themes.Default)
            };

            moreList = new ListView(ListViewCachingStrategy.RecycleElement);
            moreList.StyleId = "moreList";
            moreList.Style = (Style)FindResource("ListViewStyle");
            moreList.ItemTapped += Handle_ItemTapped;

            moreList.ItemTemplate = LoadDataTemplate();

            var footerLayout = new StackLayout { Spacing = 24d };

            var footerContent = new StackLayout
            {
                Padding = new Thickness(24d),
                Spacing = 24d
            };
            Grid.SetRow(footerContent, 1);

            var logoGrid = new Grid();
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition());

            welvoTecLogo = new Image
            {
                StyleId = "welvoTecLogo",
                Margin = new Thickness(0d, 0d, 18d, 0d),
                Style = (Style)FindResource("ListItemLeftImage")
            };
            welvoTecLogo.SetOnAppTheme<ImageSource>(Image.SourceProperty, "more_welvotec_light.png", "more_welvotec_dark.png");
            AutomationProperties.SetIsInAccessibleTree(welvoTecLogo, true);
            welvoTecLogo.SetValue(AutomationProperties.NameProperty, Translate("Accessibility_Logo_WelvoTec"));
            var welvoTecLogoTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            welvoTecLogoTap.Tapped += OnWelvoTecLogoTapped;
            welvoTecLogo.GestureRecognizers.Add(welvoTecLogoTap);
            logoGrid.Children.Add(welvoTecLogo);

            qldGovLogo = new Image
            {
                StyleId = "qldGovLogo",
                Margin = new Thickness(18d, 0d, 0d, 0d),
                Style = (Style)FindResource("ListItemRightImage")
            };
            Grid.SetColumn(qldGovLogo, 1);
            qldGovLogo.SetOnAppTheme<ImageSource>(Image.SourceProperty, "more_qld_light.png", "more_qld_dark.png");
            AutomationProperties.SetIsInAccessibleTree(qldGovLogo, true);
            qldGovLogo.SetValue(AutomationProperties.NameProperty, Translate("Accessibility_Logo_QldGov"));
            var qldGovLogoTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            qldGovLogoTap.Tapped += OnQldGovLogoTapped;
            qldGovLogo.GestureRecognizers.Add(qldGovLogoTap);
            logoGrid.Children.Add(qldGovLogo);

            footerContent.Children.Add(logoGrid);

            var appInfoLayout = new StackLayout();

            appTitleLabel = new Label
            {
                StyleId = "appTitleLabel",
                FontAttributes = FontAttributes.Bold
            };
            appTitleLabel.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("light-text-alt"), (Color)FindResource("dark-text-alt"));
            AutomationProperties.SetIsInAccessibleTree(appTitleLabel, true);
            appInfoLayout.Children.Add(appTitleLabel);

            appVersionLabel = new Label { StyleId = "appVersionLabel" };
            appVersionLabel.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("light-text-alt"), (Color)FindResource("dark-text-alt"));
            AutomationProperties.SetIsInAccessibleTree(appVersionLabel, true);
            appInfoLayout.Children.Add(appVersionLabel);

            betaEndpointLabel = new Label
            {
                StyleId = "betaEndpointLabel",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            betaEndpointLabel.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("light-text-alt"), (Color)FindResource("dark-text-alt"));
            AutomationProperties.SetIsInAccessibleTree(betaEndpointLabel, true);
            appInfoLayout.Children.Add(betaEndpointLabel);

            footerContent.Children.Add(appInfoLayout);

            copyrightLabel = new Label { StyleId = "copyrightLabel" };
            copyrightLabel.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("light-text-alt"), (Color)FindResource("dark-text-alt"));
            AutomationProperties.SetIsInAccessibleTree(copyrightLabel, true);
            footerContent.Children.Add(copyrightLabel);

            var linkLayout = new StackLayout();

            termsButton = new ExtendedButton
            {
                StyleId = "termsButton",
                Style = (Style)FindResource("BorderlessCenterButton")
            };
            termsButton.SetAppThemeColor(Button.TextColorProperty, (Color)FindResource("light-link"), (Color)FindResource("dark-link"));
            termsButton.SetValue(AutomationProperties.NameProperty, Translate("PageTitle_Conditions"));
            termsButton.SetValue(AutomationProperties.HelpTextProperty, Translate("Accessibility_Helptext_Opens_External_Browser"));
            linkLayout.Children.Add(termsButton);

            ackButton = new ExtendedButton
            {
                StyleId = "ackButton",
                Style = (Style)FindResource("BorderlessCenterButton")
            };
            ackButton.SetAppThemeColor(Button.TextColorProperty, (Color)FindResource("light-link"), (Color)FindResource("dark-link"));
            ackButton.SetValue(AutomationProperties.NameProperty, Translate("PageTitle_Acknowledgements"));
            ackButton.SetValue(AutomationProperties.HelpTextProperty, Translate("Accessibility_Helptext_Opens_External_Browser"));
            linkLayout.Children.Add(ackButton);

            footerContent.Children.Add(linkLayout);
            footerLayout.Children.Add(footerContent);

            moreList.Footer = footerLayout;
            Content = moreList;
        }

        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to application-wide resources when the page's dictionary lacks the key;
            // yields null when no application is running.
            return Application.Current?.Resources[key];
        }

        private static object Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
