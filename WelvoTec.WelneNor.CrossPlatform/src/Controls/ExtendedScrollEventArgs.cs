namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using System;
    using global::Xamarin.Forms;

    /// <summary>
    /// Custom Scroll Event Arguments
    /// </summary>
    public class ExtendedScrollEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedScrollEventArgs"/> class.
        /// </summary>
        /// <param name="offset">
        /// The pixel offset of the view.
        /// </param>
        /// <param name="direction">
        /// The direction of the gesture.
        /// </param>
        /// <param name="type">
        /// The type of gesture.
        /// </param>
        public ExtendedScrollEventArgs(double offset, GestureDirection direction, GestureType type)
        {
            // The values are set once here; their setters are private, so handlers cannot alter
            // the arguments they receive.
            this.Offset = offset;
            this.Direction = direction;
            this.GestureType = type;
        }

        /// <summary>
        /// Gets a value indicating the pixel offset of the view as result of the scroll event.
        /// </summary>
        public double Offset
        {
            // Offset is in pixels, as the constructor documents, and is taken as given without any
            // clamping.
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating the direction of the view as result of the scroll event.
        /// </summary>
        public GestureDirection Direction
        {
            // Together with GestureType below, this tells a handler how the scroll was caused, not
            // just where the view ended up.
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating the type of gesture which triggered the scroll event.
        /// </summary>
        public GestureType GestureType
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Custom scroll view control
    /// </summary>
    public class ExtendedScrollView : ScrollView
    {
        /// <summary>
        /// The flag that tells if the view is scrollable.
        /// </summary>
        public static BindableProperty IsScrollableProperty =
            BindableProperty.Create(nameof(IsScrollable), typeof(bool), typeof(ExtendedScrollView), true);

        /// <summary>
        /// Gets or sets a value indicating whether is scrollable.
        /// </summary>
        public bool IsScrollable
        {
            // Defaults to true, so scrolling behaves normally unless a page turns this off.
            get => (bool)GetValue(IsScrollableProperty);
            set => SetValue(IsScrollableProperty, value);
        }
    }
}
