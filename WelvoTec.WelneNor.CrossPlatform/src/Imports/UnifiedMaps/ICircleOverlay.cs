/*
 * Read-only map overlay for a circle, given by centre position and radius, with colour, fill
 * colour, stroke colour and line width.
 */
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public interface ICircleOverlay : IMapOverlay
    {
        Position Location { get; }

        Color Color { get; }

        Color FillColor { get;  }

        float Radius { get;  }

        Color StrokeColor { get; }

        float LineWidth { get;  }
    }
}
