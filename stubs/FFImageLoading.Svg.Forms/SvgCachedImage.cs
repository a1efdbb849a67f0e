// Stand-in for FFImageLoading.Svg.Forms: SvgCachedImage, an image whose source is an SVG.
namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
