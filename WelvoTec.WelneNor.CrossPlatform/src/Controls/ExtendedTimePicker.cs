namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using global::Xamarin.Forms;

    /// <summary>
    /// Custom Time Picker control
    /// </summary>
    public class ExtendedTimePicker : TimePicker
    {
        /// <summary>
        /// Defaults to true, so the picker shows a border unless it is turned off.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(ExtendedTimePicker), true);

        /// <summary>
        /// Gets or sets a value indicating whether control has border.
        /// </summary>
        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }
    }
}
