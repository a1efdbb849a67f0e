namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using Xamarin.Forms;

    /// <summary>
    /// UI control that define custom button "ExtendedButton"
    /// </summary>
    public class ExtendedButton : Button
    {
        /// <summary>
        /// The vertical content alignment property.
        /// </summary>
        public static readonly BindableProperty VerticalContentAlignmentProperty =
            BindableProperty.Create(nameof(VerticalContentAlignment), typeof(TextAlignment), typeof(ExtendedButton), TextAlignment.Center);

        /// <summary>
        /// The horizontal content alignment property.
        /// </summary>
        public static readonly BindableProperty HorizontalContentAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalContentAlignment), typeof(TextAlignment), typeof(ExtendedButton), TextAlignment.Center);

        /// <summary>
        /// The image tint color property.
        /// </summary>
        public static readonly BindableProperty ImageTintColorProperty =
            BindableProperty.Create(nameof(ImageTintColor), typeof(Color), typeof(ExtendedButton), Color.Transparent);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedButton"/> class.
        /// </summary>
        public ExtendedButton()
        {
            // Puts the button in the accessibility tree from construction, so screen readers can
            // reach it without each page having to opt in.
            AutomationProperties.SetIsInAccessibleTree(this, true);
        }

        /// <summary>
        /// Gets or sets the vertical content alignment.
        /// </summary>
        public TextAlignment VerticalContentAlignment
        {
            // Defaults to Center, so a button that never sets this keeps its content vertically
            // centred.
            get => (TextAlignment)GetValue(VerticalContentAlignmentProperty);
            set => SetValue(VerticalContentAlignmentProperty, value);
        }

        /// <summary>
        /// Gets or sets the horizontal content alignment.
        /// </summary>
        public TextAlignment HorizontalContentAlignment
        {
            // Defaults to Center as well; Start or End moves the content towards that edge of the
            // button.
            get => (TextAlignment)GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }

        /// <summary>
        /// Gets or sets the image tint color.
        /// </summary>
        public Color ImageTintColor
        {
            // The default is Transparent; the property only stores the colour, and applying the
            // tint to the image happens outside this class.
            get => (Color)GetValue(ImageTintColorProperty);
            set => SetValue(ImageTintColorProperty, value);
        }
    }
}
