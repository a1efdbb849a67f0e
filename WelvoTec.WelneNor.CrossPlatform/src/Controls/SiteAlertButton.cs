/*
 * Shows the current site alert as a callout. When tapped, it presents the alert in an action sheet
 * whose choices let the user close it, choose not to see it again, or open a link found in its
 * HTML body. The constructor wires taps to OnTapped, while property changes end in RebuildUi,
 * which restyles from the current SiteAlert, IsLoading and IsDarkMode values with loading taking
 * precedence. OnTapped reduces the body to text with GetPlainText, looks for a link with
 * GetHtmlLink, and then lays the sheet out differently on iOS and elsewhere. Choosing not to see
 * the alert again goes through DismissSiteAlert, which records analytics, notifies the messaging
 * service and broadcasts a dismissal message.
 */
using System;
using System.Linq;
using HtmlAgilityPack;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.CALDAREL.API.Client.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Utility;
using Xamvvm;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public class SiteAlertButton : CalloutButton
    {
        /// <summary>
        /// Null means there is no alert. RebuildUi then hides the button unless IsLoading is set.
        /// </summary>
        public static readonly BindableProperty SiteAlertProperty = BindableProperty.Create(propertyName: "SiteAlert",
                                                                                   returnType: typeof(SiteAlert),
                                                                                   declaringType: typeof(SiteAlertButton),
                                                                                   defaultValue: null,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnSiteAlertChanged);
        /// <summary>
        /// IsLoading and IsDarkMode share OnUiPropertyChanged, which only rebuilds the visuals.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(propertyName: "IsLoading",
                                                                                   returnType: typeof(bool),
                                                                                   declaringType: typeof(SiteAlertButton),
                                                                                   defaultValue: false,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnUiPropertyChanged);
        public static readonly BindableProperty IsDarkModeProperty = BindableProperty.Create(propertyName: "IsDarkMode",
                                                                                   returnType: typeof(bool),
                                                                                   declaringType: typeof(SiteAlertButton),
                                                                                   defaultValue: false,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnUiPropertyChanged);

        public SiteAlert SiteAlert
        {
            get { return (SiteAlert)GetValue(SiteAlertProperty); }
            set { SetValue(SiteAlertProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        public bool IsDarkMode
        {
            get { return (bool)GetValue(IsDarkModeProperty); }
            set { SetValue(IsDarkModeProperty, value); }
        }


        /// <summary>
        /// Property callbacks run only once a value changes from its default, so RebuildUi is not
        /// called here. Hide sets the starting state that matches a null alert.
        /// </summary>
        public SiteAlertButton()
        {
            this.ShowDisclosureIndicator = true;
            this.Hide();

            // Taps run OnTapped through this command. Because OnTapped is async void, the command
            // returns before the sheet closes.
            this.Command = new Xamarin.Forms.Command(OnTapped);
        }

        protected override void SetupAccessibility()
        {
            base.SetupAccessibility();
            AutomationProperties.SetHelpText(this, "Tap to view site alerts");
        }

        public async void OnTapped()
        {
            // A tap made while only the loading state is shown, with SiteAlert still null, does
            // nothing.
            if (this.SiteAlert != null)
            {
                var dialogService = XamvvmIoC.Resolve<IUserDialogService>();

                // The body is parsed twice: once into display text and once to find the first
                // href. Whether linkStr is empty decides if a read-more choice is offered.
                var htmlBody = this.GetPlainText(this.SiteAlert.Body);
                var linkStr = this.GetHtmlLink(this.SiteAlert.Body);
                var result = string.Empty;

                // On iOS the title and body are combined into the first argument and every choice
                // is a button. Elsewhere the title stands alone, the don't-show-again label goes
                // in the third argument, and the body text itself becomes a button.
                if (Device.RuntimePlatform == "iOS")
                {
                    // Read more is listed only when a non-empty href was found.
                    if (!string.IsNullOrEmpty(linkStr))
                    {
                        result = await dialogService.ActionSheetAsync($"{this.SiteAlert.Title}\n\n{htmlBody}",
                                                                      Strings.PushAlerts_Dismiss,
                                                                      null,
                                                                      null,
                                                                      new string[] { Strings.SiteAlert_ReadMore_Title, Strings.SiteAlert_DontShowAgain_Title });
                    }
                    else
                    {
                        result = await dialogService.ActionSheetAsync($"{this.SiteAlert.Title}\n\n{htmlBody}",
                                                                      Strings.PushAlerts_Dismiss,
                                                                      null,
                                                                      null,
                                                                      new string[] { Strings.SiteAlert_DontShowAgain_Title });
                    }

                }
                else
                {
                    if (!string.IsNullOrEmpty(linkStr))
                    {
                        // Off iOS the body is shown as a button entry. Picking it returns the body
                        // text, which matches none of the checks below, so nothing further
                        // happens.
                        result = await dialogService.ActionSheetAsync(this.SiteAlert.Title,
                                                                      Strings.PushAlerts_Dismiss,
                                                                      Strings.SiteAlert_DontShowAgain_Title,
                                                                      null,
                                                                      new string[] { htmlBody, Strings.SiteAlert_ReadMore_Title });
                    }
                    else
                    {
                        result = await dialogService.ActionSheetAsync(this.SiteAlert.Title,
                                                                      Strings.PushAlerts_Dismiss,
                                                                      Strings.SiteAlert_DontShowAgain_Title,
                                                                      null,
                                                                      new string[] { htmlBody });
                    }
                }

                // The result is compared with the same localized labels used to build the sheet,
                // so both places must use identical strings.
                if (result == Strings.SiteAlert_DontShowAgain_Title)
                {
                    this.DismissSiteAlert();
                }
                else if (result == Strings.PushAlerts_Dismiss) 
				{ 
					// do nothing 
				} 
				else if (result == Strings.Prompt_Continue_Title) 
				{ 
					// do nothing 
				}
                else if (!string.IsNullOrEmpty(linkStr) && result == Strings.SiteAlert_ReadMore_Title)
                {
                    // linkStr is checked again, so the read-more label can only lead here when a
                    // non-empty href exists. Launcher hands the href to the platform to open.
                    await Launcher.OpenAsync(linkStr);
                }
            }
        }

        /// <summary>
        /// Returns string.Empty for empty input. Otherwise it returns the sanitiser's output with
        /// the exact strings "&lt;a&gt;" and "&lt;/a&gt;" removed, so link text stays in the body
        /// while those bare tags do not.
        /// </summary>
        private string GetPlainText(string htmlText)
        {
            var plainText = string.Empty;
            if (!htmlText.IsNullOrEmpty())
            {
                plainText = HtmlSanatiser.Sanitize(htmlText);
                plainText = plainText.Replace("<a>", "");
                plainText = plainText.Replace("</a>", "");
            }
            return plainText;
        }

        /// <summary>
        /// Takes the href of the first node in document order that has one. If no node has an
        /// href, null is returned, and "read more" is then not offered.
        /// </summary>
        private string GetHtmlLink(string htmlText)
        {
            // Empty input returns string.Empty rather than null. Both mean no read-more option,
            // since OnTapped tests the result with IsNullOrEmpty.
            var linkStr = string.Empty;
            if (!htmlText.IsNullOrEmpty())
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(htmlText);
                HtmlNode docNode = doc.DocumentNode;
                // Nodes with attributes but no href give null and are filtered out. For example,
                // in <p class="c">text <a href="u">more</a></p>, the p node is skipped and the
                // anchor supplies "u".
                linkStr = docNode
                    .DescendantsAndSelf()
                    .Where(x => x.HasAttributes)
                    .Select(x => x.Attributes?.FirstOrDefault(y => y.Name == "href"))
                    .Where(a => a != null)
                    .FirstOrDefault()?.Value;
            }
            return linkStr;
        }

        /// <summary>
        /// Called only from OnTapped after SiteAlert was checked for null. It reads the alert's Id
        /// through Value, so the alert must carry an Id.
        /// </summary>
        private void DismissSiteAlert()
        {
            var analytics = XamvvmIoC.Resolve<IAnalytics>();
            var messagingService = XamvvmIoC.Resolve<IMessagingService>();
            // Recorded before the dismissal, with the alert title as the event label.
            analytics.RecordEvent(AnalyticsResources.SiteAlertsCategory, "Dismissed", this.SiteAlert.Title);
            messagingService.DismissSiteAlert(this.SiteAlert.Id.Value);
            // Broadcast last, keyed by the message type's name, so subscribers registered under
            // that name can react once the service has been told.
            MessagingCenter.Send(new SiteAlertDismissedMessage(), nameof(SiteAlertDismissedMessage));
        }

        private static void OnSiteAlertChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as SiteAlertButton;
            if (control != null)
            {
                control.RebuildUi();
                // The name is updated only for a non-null alert. Clearing SiteAlert leaves the
                // previous name in place while RebuildUi hides the button.
                if(newValue is SiteAlert newSiteAlert)
                {
                    AutomationProperties.SetName(control, $"{newSiteAlert.Title} site alert.");
                }
            }
        }

        private static void OnUiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as SiteAlertButton;
            if (control != null)
            {
                control.RebuildUi();
            }
        }

        private void RebuildUi()
        {
            // Loading wins over any alert. Unlike ServiceDisruptionButton, no icon is set here,
            // and the same loading title is reused.
            if (this.IsLoading)
            {
                this.Show();
                this.Text = Strings.ServiceNotice_Loading_Title;
                this.TextColor = this.IsDarkMode ? (Color)Colors.Instance["dark-text"] : (Color)Colors.Instance["light-text"];
                this.BorderColor = this.IsDarkMode ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
                this.BackgroundColor = this.IsDarkMode ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
                return;
            }

            if (this.SiteAlert != null)
            {
                this.Show();
                // The alert title is the button text, and the text colour stays the light theme
                // text in both modes.
                this.Text = this.SiteAlert.Title;
                this.TextColor = (Color)Colors.Instance["light-text"];

                // Uses the same severity-to-colour pairs as ServiceDisruptionButton. Any severity
                // not listed, including values outside the three cases, takes the default pair.
                switch (this.SiteAlert.Severity)
                {
                    case ServiceNoticeSeverity.MAJOR:
                        this.BorderColor = Color.FromHex("#E31837");
                        this.ButtonColor = Color.FromHex("#FAE5E5");
                        break;
                    case ServiceNoticeSeverity.MINOR:
                        this.BorderColor = Color.FromHex("#F7C000");
                        this.ButtonColor = Color.FromHex("#FEF6D9");
                        break;
                    case ServiceNoticeSeverity.INFORMATION:
                        this.BorderColor = Color.FromHex("#0054D8");
                        this.ButtonColor = Color.FromHex("#E5EEF8");
                        break;
                    default:
                        this.BorderColor = Color.FromHex("#0A8210");
                        this.ButtonColor = Color.FromHex("#E6F2E7");
                        break;
                }
            }
            else
            {
                // This is reached when the button is not loading and has no alert, for example
                // after SiteAlert is cleared.
                this.Hide();
            }
        }
    }
}
