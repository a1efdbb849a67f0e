/*
 * Two corners of a box; GetBoundingBox puts north-west in TopLeft and south-east in BottomRight.
 */
namespace WelvoTec.WelneNor.Common.Domain.Location
{
    public class BoundingBox
    {
        public BoundingBox(LatLngCommon topLeft, LatLngCommon bottomRight)
        {
            TopLeft = topLeft;
            BottomRight = bottomRight;
        }

        public LatLngCommon TopLeft { get; }

        public LatLngCommon BottomRight { get; }
    }
}
