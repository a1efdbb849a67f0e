/*
 * A plain, settable description of one map pin: its identity, texts, location, normal and selected
 * colour and image, anchor, stacking order and whether it can be dragged.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public class MapPin : IMapPin
    {
        public MapPin()
        {
        }

        /// <summary>
        /// IsDarkMode can only be set here; the parameterless constructor leaves it false.
        /// </summary>
        public MapPin(bool isDarkMode)
        {
            IsDarkMode = isDarkMode;
        }

        public bool IsDarkMode { get; }

        public string Id { get; set; }

        public string Title { get; set; }

        public string Snippet { get; set; }

        public Position Location { get; set; }

        public Color Color { get; set; }

        public Color SelectedColor { get; set; }

        public ImageSource Image { get; set; }

        public ImageSource SelectedImage { get; set; }

        public Point Anchor { get; set; }

        public int ZIndex { get; set; }

        public bool Draggable { get; set; }
    }
}
