namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using global::Xamarin.Forms;

    /// <summary>
    /// Custom tabbed page control.
    /// </summary>
    public class ExtendedTabbedPage : TabbedPage
    {
        /// <summary>
        /// Declared as attached with a default of 0, so the first tab is chosen unless this is set.
        /// </summary>
        public static readonly BindableProperty DefaultTabIndexProperty =
            BindableProperty.CreateAttached(
                "DefaultTabIndex",
                typeof(int),
                typeof(ExtendedTabbedPage),
                0,
                BindingMode.OneWay);

        /// <summary>
        /// Gets or sets the height of the tab bar.
        /// </summary>
        public double BottomBarHeight { get; set; }

        /// <summary>
        /// Gets or sets the index of the default tab.
        /// </summary>
        public int DefaultTabIndex
        {
            get => (int)GetValue(DefaultTabIndexProperty);
            set => SetValue(DefaultTabIndexProperty, value);
        }
    }
}
