/*
 * Down and Up are aliases with the same values as SwipeDown and SwipeUp, and None is an alias of
 * Unspecified.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public enum GestureDirection
    {
        SwipeUp,
        SwipeDown,
        Down = SwipeDown,
        Up = SwipeUp
    }

    public enum GestureType
    {
        Drag,
        Tap,
        Unspecified,
        None = Unspecified
    }
}
