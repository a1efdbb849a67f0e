namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using WelvoTec.WelneNor.CrossPlatform.Effects;
    using Xamarin.Forms;

    /// <summary>
    /// Label control that tracks whether its text is truncated by the allocated width and exposes this through
    /// the IsTruncated property.
    /// </summary>
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// Defaults to None, so a label that never sets it exposes no extra trait.
        /// </summary>
        public static BindableProperty AccessibilityTraitProperty =
            BindableProperty.Create(nameof(AccessibilityTrait), typeof(AccessibilityTrait), typeof(ExtendedLabel), AccessibilityTrait.None);

        /// <summary>
        /// Holds the width the label asked for at the last measure, not the width it was given;
        /// truncation is judged by comparing the two.
        /// </summary>
        private double _widthConstraint;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedLabel"/> class.
        /// </summary>
        public ExtendedLabel()
        {
            // FillAndExpand lets the label take all the width its parent offers, so truncation
            // shows only when even that width is too small.
            this.HorizontalOptions = LayoutOptions.FillAndExpand;

            // The line break mode depends on the platform: NoWrap on iOS, TailTruncation
            // everywhere else.
            this.LineBreakMode = Device.RuntimePlatform == Device.iOS
                                    ? LineBreakMode.NoWrap
                                    : LineBreakMode.TailTruncation;
        }

        /// <summary>
        /// Gets the accessibility trait.
        /// </summary>
        public AccessibilityTrait AccessibilityTrait
        {
            get => (AccessibilityTrait)this.GetValue(AccessibilityTraitProperty);

            set => this.SetValue(AccessibilityTraitProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the label is truncated.
        /// </summary>
        public bool IsTruncated
        {
            get;
            private set;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Any later change to LineBreakMode is put straight back to the platform value. The
            // reassignment raises this event again, but the second pass sets the same value, so it
            // stops there.
            if (propertyName == Label.LineBreakModeProperty.PropertyName)
            {
                LineBreakMode = Device.RuntimePlatform == Device.iOS
                                     ? LineBreakMode.NoWrap
                                     : LineBreakMode.TailTruncation;
            }
        }

        /// <summary>
        /// Measures the label and remembers the requested width, used to detect truncation.
        /// </summary>
        /// <param name="widthConstraint">Width constraint.</param>
        /// <param name="heightConstraint">Height constraint.</param>
        /// <returns>The size request.</returns>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // The measured request is the full width the text needs, and it is kept before being
            // returned.
            var resultado = base.OnMeasure(widthConstraint, heightConstraint);

            _widthConstraint = resultado.Request.Width;

            return resultado;
        }

        /// <inheritdoc/>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Android is skipped, so IsTruncated never changes here on Android and stays at
            // whatever SetIsTruncated last set.
            if (Device.RuntimePlatform is not Device.Android)
            {
                // AboutEqual stops rounding noise from counting as truncation. For example, 120.0
                // allocated against 120.0000001 requested is not truncated.
                var isTruncated = width < this._widthConstraint && !width.AboutEqual(this._widthConstraint);

                this.SetIsTruncated(isTruncated);
            }
        }

        /// <summary>
        /// Sets a value indicating whether the label is truncated.
        /// </summary>
        /// <param name="value">The boolean value that indicates how the label is trimmed.</param> <see cref="bool"/>
        public void SetIsTruncated(bool value)
        {
            // Raises the change only when the value actually flips, so layout passes that repeat
            // the same result send no notifications.
            if (IsTruncated != value)
            {
                IsTruncated = value;
                this.OnPropertyChanged(nameof(IsTruncated));
            }
        }
    }
}
