/*
 * Rebuilds a Label's FormattedText whenever any of its three attached properties changes,
 * splitting FullText into spans around each match of HighlightedText. Plain spans keep the label's
 * own styling, while matched spans take the Foreground colour. Setting these properties on
 * anything other than a Label has no effect.
 */
using System;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.HighlightMarker
{
    /// <summary>
    /// Attached properties for a Label: FullText is shown with every case-insensitive occurrence
    /// of HighlightedText drawn in the Foreground colour.
    /// </summary>
    public static class TextHighlightBehavior
    {
        public static readonly BindableProperty HighlightedTextProperty =
            BindableProperty.CreateAttached("HighlightedText", typeof(string), typeof(TextHighlightBehavior), null, propertyChanged: OnChanged);

        public static readonly BindableProperty FullTextProperty =
            BindableProperty.CreateAttached("FullText", typeof(string), typeof(TextHighlightBehavior), null, propertyChanged: OnChanged);

        public static readonly BindableProperty ForegroundProperty =
            BindableProperty.CreateAttached("Foreground", typeof(Color), typeof(TextHighlightBehavior), Color.Default, propertyChanged: OnChanged);

        public static string GetHighlightedText(BindableObject view) => (string)view.GetValue(HighlightedTextProperty);

        public static void SetHighlightedText(BindableObject view, string value) => view.SetValue(HighlightedTextProperty, value);

        public static string GetFullText(BindableObject view) => (string)view.GetValue(FullTextProperty);

        public static void SetFullText(BindableObject view, string value) => view.SetValue(FullTextProperty, value);

        public static Color GetForeground(BindableObject view) => (Color)view.GetValue(ForegroundProperty);

        public static void SetForeground(BindableObject view, Color value) => view.SetValue(ForegroundProperty, value);

        private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Label label))
            {
                return;
            }

            // A null FullText gives a single empty span, so the label shows no text.
            var fullText = GetFullText(label) ?? string.Empty;
            // The search text is trimmed; null, empty or whitespace-only text skips the loop, so
            // the whole text becomes one plain span.
            var highlighted = GetHighlightedText(label)?.Trim();
            var formatted = new FormattedString();
            var start = 0;
            while (!string.IsNullOrEmpty(highlighted) && start < fullText.Length)
            {
                // This is a culture-aware, case-insensitive search that starts after the previous
                // match, so matches never overlap.
                var index = fullText.IndexOf(highlighted, start, StringComparison.CurrentCultureIgnoreCase);
                if (index < 0)
                {
                    break;
                }

                // When a match starts right at start, this span is empty; that is harmless.
                formatted.Spans.Add(new Span { Text = fullText.Substring(start, index - start) });
                // The coloured text is taken from FullText, so it keeps the original casing rather
                // than the typed casing.
                formatted.Spans.Add(new Span { Text = fullText.Substring(index, highlighted.Length), TextColor = GetForeground(label) });
                // For FullText "Oslo S" and "s", the spans are "O", "s" (coloured), "lo ", "S"
                // (coloured), then start is 6 and the loop ends.
                start = index + highlighted.Length;
            }

            // This is the tail after the last match, which is empty in the example above and the
            // whole text when nothing matched.
            formatted.Spans.Add(new Span { Text = fullText.Substring(start) });
            label.FormattedText = formatted;
        }
    }
}
