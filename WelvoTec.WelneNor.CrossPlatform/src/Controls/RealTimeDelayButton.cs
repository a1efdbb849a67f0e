/*
 * Shows a callout button with a delay reason and hides it whenever the reason is null or empty.
 * Setting DelayReason updates the button text and its accessibility name, then RebuildUi chooses a
 * visible yellow style or hides the button. An IsDarkMode change only reruns RebuildUi, which
 * switches the icon to its dark variant.
 */
using WelvoTec.WelneNor.CrossPlatform.Themes;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public class RealTimeDelayButton : CalloutButton
    {
        /// <summary>
        /// Default icon, which the constructor applies and RebuildUi keeps in light mode.
        /// </summary>
        private const string LoadingImage = "alert_minor_light";

        #region Bindable Properties

        /// <summary>
        /// The property-changed callback routes every change through the DelayReason setter, so
        /// bound values also update the text.
        /// </summary>
        public static readonly BindableProperty DelayReasonProperty =
            BindableProperty.Create(
                nameof(DelayReason),
                typeof(string),
                typeof(RealTimeDelayButton),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnDelayReasonChanged);


        /// <summary>
        /// Changing this only re-runs RebuildUi; it alters the icon, not the colours.
        /// </summary>
        public static readonly BindableProperty IsDarkModeProperty =
            BindableProperty.Create(
                nameof(IsDarkMode),
                typeof(bool),
                typeof(RealTimeDelayButton),
                false,
                BindingMode.TwoWay,
                propertyChanged: OnUiPropertyChanged);

        /// <summary>
        /// The text and accessibility name are updated in this setter. A value set through a
        /// binding calls SetValue directly and reaches this setter through the property-changed
        /// callback.
        /// </summary>
        public string DelayReason
        {
            get => (string)GetValue(DelayReasonProperty);
            set
            {
                // Called again from OnDelayReasonChanged with the same value. A BindableProperty
                // raises no change for an equal value, so this stops after one nested pass.
                SetValue(DelayReasonProperty, value);

                if (!string.IsNullOrEmpty(value))
                {
                    Text = value;

                    this.SetAutomationPropertiesName(value);
                    this.SetAutomationPropertiesHelpText(null);

                }
                else
                {
                    Text = string.Empty;

                    // Clearing the name keeps screen readers from announcing a stale reason once
                    // the button is hidden.
                    this.SetAutomationPropertiesName(null);
                    this.SetAutomationPropertiesHelpText(null);
                }

                RebuildUi();
            }
        }

        public bool IsDarkMode
        {
            get => (bool)GetValue(IsDarkModeProperty);
            set => SetValue(IsDarkModeProperty, value);
        }

        private static void OnUiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RealTimeDelayButton instance)
            {
                instance.RebuildUi();
            }
        }

        private static void OnDelayReasonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RealTimeDelayButton instance)
            {
                instance.DelayReason = (string)newValue;
            }
        }

        #endregion

        /// <summary>
        /// Non-empty DelayReason shows the button with fixed colours and a mode-dependent icon;
        /// empty or null only hides it and leaves styling as it was.
        /// </summary>
        private void RebuildUi()
        {
            if (!string.IsNullOrEmpty(DelayReason))
            {
                Show();
                Image = IsDarkMode ? "alert_minor_dark" : LoadingImage;

                TextColor = (Color)Colors.Instance["light-text"];
                BorderColor = Color.FromHex("#F7C000");
                ButtonColor = Color.FromHex("#FEF6D9");
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Starts hidden until a non-empty DelayReason arrives.
        /// </summary>
        public RealTimeDelayButton()
        {
            Image = LoadingImage;
            ShowDisclosureIndicator = false;
            Hide();
        }
    }
}
