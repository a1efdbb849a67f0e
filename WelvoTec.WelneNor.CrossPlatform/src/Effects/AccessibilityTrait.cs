/*
 * A flags enum, so traits combine bitwise; Button | Header is 3.
 */
using System;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Effects
{
    [Flags]
    public enum AccessibilityTrait
    {
        None = 0,
        Button = 1,
        Header = 2
    }
}
