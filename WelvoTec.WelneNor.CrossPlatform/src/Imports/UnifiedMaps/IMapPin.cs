/*
 * Map pin with id, title, snippet, colours and images for the normal and selected states, anchor
 * point and z-order; only Location and Draggable are writable, so a pin's position and drag
 * setting can change after it is created.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public interface IMapPin : IMapAnnotation
    {
        string Id { get; }

        string Title { get; }
        string Snippet { get; }

        Position Location { get; set; }

        Color Color { get; }

        Color SelectedColor { get; }

        ImageSource Image { get; }

        ImageSource SelectedImage { get; }

        Point Anchor { get; }

        int ZIndex { get; }

        bool Draggable { get; set; }
    }
}
