/*
 * Two-value choice of whether the image sits to the left or right.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public enum ImageContentOrientation
    {
        ImageToLeft,
        ImageToRight
    }
}
