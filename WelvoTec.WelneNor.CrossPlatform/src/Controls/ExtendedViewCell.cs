/*
 * Defines a view cell whose bindable accessible name and help text are copied into the
 * Xamarin.Forms AutomationProperties of the cell itself. It also holds a selected background
 * colour, which is only stored here. Each accessibility property has its own change callback that
 * does the copying, so screen-reader values follow bindings with no extra code in the cell.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using global::Xamarin.Forms;

    /// <summary>
    /// Custom view cell control.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Selected background color
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Transparent);

        /// <summary>
        /// Defaults to an empty string; the change callback pushes each new non-null value into the
        /// cell's automation name.
        /// </summary>
        public static readonly BindableProperty AccessibleNameProperty =
            BindableProperty.Create(
                nameof(AccessibleName),
                typeof(string),
                typeof(ExtendedViewCell),
                string.Empty,
                BindingMode.OneWay,
                null,
                OnAccessibleNameChanged,
                null,
                null,
                null);

        /// <summary>
        /// Defaults to an empty string; the change callback pushes each new non-null value into the
        /// cell's automation help text.
        /// </summary>
        public static readonly BindableProperty AccessibleHelpTextProperty =
            BindableProperty.Create(
                nameof(AccessibleHelpText),
                typeof(string),
                typeof(ExtendedViewCell),
                string.Empty,
                BindingMode.OneWay,
                null,
                OnAccessibleHelpTextChanged,
                null,
                null,
                null);

        /// <summary>
        /// Gets or sets the selected background color.
        /// </summary>
        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        /// <summary>
        /// Setting this runs OnAccessibleNameChanged through the bindable property, while the
        /// getter returns the stored value rather than reading AutomationProperties back.
        /// </summary>
        public string AccessibleName
        {
            get => (string)GetValue(AccessibleNameProperty);
            set => SetValue(AccessibleNameProperty, value);
        }

        public string AccessibleHelpText
        {
            get => (string)GetValue(AccessibleHelpTextProperty);
            set => SetValue(AccessibleHelpTextProperty, value);
        }

        /// <summary>
        /// A null new value returns early, so the help text set before stays in place instead of
        /// being cleared. Any other value is converted with ToString and applied to the cell.
        /// </summary>
        private static void OnAccessibleHelpTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is null)
            {
                return;
            }

            AutomationProperties.SetHelpText(bindable, newValue.ToString());
        }

        /// <summary>
        /// Works like OnAccessibleHelpTextChanged but for the automation name, with the same early
        /// return on null.
        /// </summary>
        private static void OnAccessibleNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is null)
            {
                return;
            }

            AutomationProperties.SetName(bindable, newValue.ToString());
        }
    }
}
