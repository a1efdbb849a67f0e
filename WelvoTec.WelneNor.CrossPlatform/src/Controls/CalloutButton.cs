/*
 * Puts the button's existing content inside a frame whose border and background colours are bound
 * to this button's own BorderColor and ButtonColor, so setting either property restyles the frame
 * at once.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// ImageContentButton drawn as a banner: filled with ButtonColor inside a BorderColor frame.
    /// </summary>
    public class CalloutButton : ImageContentButton
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CalloutButton), Color.Default);

        public static readonly BindableProperty ButtonColorProperty =
            BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(CalloutButton), Color.Default);

        public CalloutButton()
        {
            // Content is read here, before it is replaced below, so the frame wraps the content
            // the base class built.
            var frame = new Frame { HasShadow = false, Padding = new Thickness(12, 8), Content = Content };
            // The source is this button rather than the BindingContext, so the colour follows the
            // property whatever the page binds.
            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: this));
            frame.SetBinding(BackgroundColorProperty, new Binding(nameof(ButtonColor), source: this));
            Content = frame;

            // This virtual call runs during construction, so an override runs before any derived
            // constructor body.
            SetupAccessibility();
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }

        /// <summary>
        /// Runs once from the constructor; overrides add their own help text after calling this.
        /// </summary>
        protected virtual void SetupAccessibility()
        {
            AutomationProperties.SetIsInAccessibleTree(this, true);
        }
    }
}
