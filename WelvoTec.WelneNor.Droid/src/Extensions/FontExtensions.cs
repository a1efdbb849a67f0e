/*
 * Maps Xamarin.Forms font and text-alignment values to Android types. ToExtendedTypeface reduces
 * the Bold and Italic flags to one of four TypefaceStyle values. It then looks in the shared
 * typeface cache by family and style, so later calls with the same pairing reuse the stored
 * typeface. The two alignment methods turn Center and End into gravity flags, with every other
 * value going to the top or left edge.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace WelvoTec.WelneNor.Droid.Extensions
{
    public static class FontExtensions
    {
        /// <summary>
        /// The typeface of the font's family and attributes (bold, italic); the default family when
        /// it names none.
        /// </summary>
        public static Typeface ToExtendedTypeface(this Font font, Context context)
        {
            // Both flags give BoldItalic, Bold alone gives Bold, Italic alone gives Italic, and
            // neither gives Normal.
            var style = font.FontAttributes.HasFlag(FontAttributes.Bold)
                ? (font.FontAttributes.HasFlag(FontAttributes.Italic) ? TypefaceStyle.BoldItalic : TypefaceStyle.Bold)
                : (font.FontAttributes.HasFlag(FontAttributes.Italic) ? TypefaceStyle.Italic : TypefaceStyle.Normal);

            // The key joins family and style, so a null family with Bold gives "-Bold".
            var key = $"{font.FontFamily}-{style}";
            var typeface = TypefaceCache.SharedCache.RetrieveTypeface(key);
            if (typeface == null)
            {
                typeface = string.IsNullOrEmpty(font.FontFamily) ? Typeface.Create(Typeface.Default, style) : Typeface.Create(font.FontFamily, style);
                // Stored under the key so the next call with this family and style skips
                // Typeface.Create.
                TypefaceCache.SharedCache.StoreTypeface(key, typeface);
            }

            return typeface;
        }
    }

    public static class AlignmentExtensions
    {
        /// <summary>
        /// Center maps to CenterVertical and End to Bottom; Start and any other value fall to Top.
        /// </summary>
        public static GravityFlags ToDroidVerticalGravity(this TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.Center:
                    return GravityFlags.CenterVertical;
                case TextAlignment.End:
                    return GravityFlags.Bottom;
                default:
                    return GravityFlags.Top;
            }
        }

        public static GravityFlags ToDroidHorizontalGravity(this TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.Center:
                    return GravityFlags.CenterHorizontal;
                case TextAlignment.End:
                    // Right is an absolute side, so End here does not follow the layout direction.
                    return GravityFlags.Right;
                default:
                    return GravityFlags.Left;
            }
        }
    }
}
