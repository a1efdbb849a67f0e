/*
 * A Label with three extra bindable values, Radius, Lines and AccessibilityTrait; only a change to
 * Lines runs code here, and that code switches the label's vertical layout options.
 */
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Effects;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public class MultilineLabel : Label
    {
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(
            "Radius",
            typeof(double),
            typeof(MultilineLabel),
            12.0);

        /// <summary>
        /// Defaults to 5000; the change handler below compares each new count with the previous
        /// one.
        /// </summary>
        public static readonly BindableProperty LinesProperty = BindableProperty.Create(
            "Lines",
            typeof(int),
            typeof(MultilineLabel),
            5000,
            propertyChanged: HandleBindingPropertyChangedDelegate);

        public static BindableProperty AccessibilityTraitProperty = BindableProperty.Create(
            nameof(AccessibilityTrait),
            typeof(AccessibilityTrait),
            typeof(ExtendedLabel),
            AccessibilityTrait.None);

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public int Lines
        {
            get => (int)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        public AccessibilityTrait AccessibilityTrait
        {
            get => (AccessibilityTrait)GetValue(AccessibilityTraitProperty);
            set => SetValue(AccessibilityTraitProperty, value);
        }

        /// <summary>
        /// Raising Lines, for example from 3 to 10, makes the label FillAndExpand vertically;
        /// lowering it or keeping it the same, such as 10 to 3 or 5 to 5, sets Start instead. The
        /// pattern check skips any bindable that is not a Label.
        /// </summary>
        static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Label label)
                label.VerticalOptions = (int)newValue > (int)oldValue ? LayoutOptions.FillAndExpand : LayoutOptions.Start;
        }
    }
}
