/*
 * Shows a tappable callout for the current service notice severity and restyles it whenever one of
 * its three bindable properties changes. Every property callback ends in RebuildUi, which
 * recomputes the whole appearance from the current values rather than only the changed one, so the
 * result depends only on the final values and not on the order in which bindings arrive. Loading
 * takes precedence over severity, and with neither set the control is hidden. A severity change
 * also refreshes the accessibility name.
 */
using System;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Acr.UserDialogs;
using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.CrossPlatform.Converters;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public class ServiceDisruptionButton : CalloutButton
    {
        /// <summary>
        /// Nullable so that having no notice can be expressed. Null, with IsLoading false, makes
        /// RebuildUi hide the button. Only this property has its own callback, because it also
        /// updates the accessibility name.
        /// </summary>
        public static readonly BindableProperty NoticeSeverityProperty = BindableProperty.Create(propertyName: "NoticeSeverity",
                                                                                   returnType: typeof(ServiceNoticeSeverity?),
                                                                                   declaringType: typeof(ServiceDisruptionButton),
                                                                                   defaultValue: null,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnNoticeSeverityChanged);
        /// <summary>
        /// IsLoading and IsDarkMode share OnUiPropertyChanged, which only rebuilds the visuals.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(propertyName: "IsLoading",
                                                                                   returnType: typeof(bool),
                                                                                   declaringType: typeof(ServiceDisruptionButton),
                                                                                   defaultValue: false,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnUiPropertyChanged);
        public static readonly BindableProperty IsDarkModeProperty = BindableProperty.Create(propertyName: "IsDarkMode",
                                                                                   returnType: typeof(bool),
                                                                                   declaringType: typeof(ServiceDisruptionButton),
                                                                                   defaultValue: false,
                                                                                   defaultBindingMode: BindingMode.TwoWay,
                                                                                   propertyChanged: OnUiPropertyChanged);

        public ServiceNoticeSeverity? NoticeSeverity
        {
            get { return (ServiceNoticeSeverity?)GetValue(NoticeSeverityProperty); }
            set { SetValue(NoticeSeverityProperty, value); }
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
        /// Property callbacks run only when a value changes from its default, so RebuildUi is not
        /// called during construction. Hide gives the starting state that RebuildUi would produce
        /// for the defaults of null severity and not loading.
        /// </summary>
        public ServiceDisruptionButton()
        {
            this.ShowDisclosureIndicator = true;
            this.Hide();
        }

        protected override void SetupAccessibility()
        {
            base.SetupAccessibility();
            AutomationProperties.SetHelpText(this, Strings.Plan_ViewUpdates_Helptext);
        }

        private static void OnNoticeSeverityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ServiceDisruptionButton;
            if(control != null)
            {
                control.RebuildUi();
                // newValue arrives boxed, and the as-cast yields null when the severity is
                // cleared.
                var severity = newValue as ServiceNoticeSeverity?;
                // The enum name, for example MAJOR, fills the format placeholder. With no
                // severity, null is passed and string.Format renders it as empty.
                AutomationProperties.SetName(control, string.Format(Strings.ServiceDisruptionBar_Accessibility_Title, severity.HasValue ? severity.ToString() : null));
            }
        }

        private static void OnUiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ServiceDisruptionButton;
            if (control != null)
            {
                control.RebuildUi();
            }
        }

        private void RebuildUi()
        {
            // Loading wins over severity. For example, IsLoading true with NoticeSeverity MAJOR
            // shows the loading text. Once IsLoading goes false, OnUiPropertyChanged reruns this
            // method and the MAJOR styling appears.
            if (this.IsLoading)
            {
                this.Show();
                this.Image = this.IsDarkMode ? "ico_clock_dark.png" : "ico_clock_light.png"; ;
                this.Text = Strings.ServiceNotice_Loading_Title;
                this.TextColor = this.IsDarkMode ? (Color)Colors.Instance["dark-text"] : (Color)Colors.Instance["light-text"];
                // In the loading state the border takes the same theme colour as the background.
                this.BorderColor = this.IsDarkMode ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
                this.BackgroundColor = this.IsDarkMode ? (Color)Colors.Instance["dark-background"] : (Color)Colors.Instance["light-background"];
                return;
            }

            if (this.NoticeSeverity.HasValue)
            {
                this.Show();
                // The icon is the only part of the severity state that varies with IsDarkMode.
                this.Image = SeverityToImageConverter.GetServiceDisruptionIcon(this.NoticeSeverity.Value, this.IsDarkMode);
                this.Text = SeverityToLabelConverter.Convert(this.NoticeSeverity.Value);
                // Unlike the loading state, the text colour ignores IsDarkMode, and so do the
                // border and button colours chosen below.
                this.TextColor = (Color)Colors.Instance["light-text"];

                // Each listed severity maps to a fixed pair of border and button colours. Any
                // other value falls through to the default pair.
                switch (this.NoticeSeverity.Value)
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
                // This is reached when the button is not loading and has no severity, for example
                // after NoticeSeverity is set back to null.
                this.Hide();
            }
        }
    }
}
