/*
 * Adds border colour and border thickness as bindable properties for a renderer to read. The
 * defaults, Transparent and 0, draw no visible border.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// BoxView with a border; the platform renderer draws the corner radius and border.
    /// </summary>
    public class RoundedBoxView : BoxView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedBoxView), Color.Transparent);

        /// <summary>
        /// The thickness is a whole number, so fractional widths cannot be set.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(RoundedBoxView), 0);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderThickness
        {
            get => (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
    }
}
