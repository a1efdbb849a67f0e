using FFImageLoading.Forms;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Cached image whose opaque pixels a platform renderer paints in TintColor; Transparent keeps
    /// the image's own colours.
    /// </summary>
    public class TintedCachedImage : CachedImage
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedCachedImage), Color.Transparent);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
