namespace WelvoTec.WelneNor.CrossPlatform.Controls;
using global::Xamarin.Forms;

/// <summary>
/// Xamarin TabbedPage Page color and icon binding extensions.
/// </summary>
public static class ExtendedTabbedEffects
{
    /// <summary>
    /// Attached property for any page. The nullable type lets the default (null) mean no colour was
    /// set, which is different from Transparent.
    /// </summary>
    public static readonly BindableProperty TabColorProperty =
        BindableProperty.CreateAttached(
            "TabColor",
            typeof(Color?),
            typeof(Page),
            default,
            BindingMode.OneWay,
            null,
            null,
            null,
            null,
            null);

    /// <summary>
    /// Created with Create rather than CreateAttached, but it is still read and written on any
    /// BindableObject through the helpers below. Defaults to null.
    /// </summary>
    public static readonly BindableProperty SelectedIconProperty =
        BindableProperty.Create(
            "SelectedIcon",
            typeof(string),
            typeof(Page),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            null,
            null);

    /// <summary>
    /// Methods to set the attached bindable property values.
    /// </summary>
    /// <param name="page">Any Xamarin Element that inherits BindableObject.</param>
    /// <param name="color">Nullable Color.</param>
    public static void SetTabColor(this BindableObject page, Color? color)
    {
        // Passing null clears the colour back to the unset state.
        page.SetValue(TabColorProperty, color);
    }

    /// <summary>
    /// Property method to get the attached bindable property value.
    /// </summary>
    /// <param name="page">Any Xamarin Element that inherits BindableObject.</param>
    /// <returns>Nullable Color.</returns>
    public static Color? GetTabColor(this BindableObject page)
    {
        // Returns null when no colour was set on this page.
        return (Color?)page.GetValue(TabColorProperty);
    }

    /// <summary>
    /// Methods to set the attached bindable property values.
    /// </summary>
    /// <param name="page">Any Xamarin Element that inherits BindableObject.</param>
    /// <param name="value">String value for icon</param>
    public static void SetSelectedIcon(this BindableObject page, string value)
    {
        page.SetValue(SelectedIconProperty, value);
    }

    /// <summary>
    /// Property method to get the attached bindable property value.
    /// </summary>
    /// <param name="page">Any Xamarin Element that inherits BindableObject.</param>
    /// <returns>String value for icon.</returns>
    public static string GetSelectedIcon(this BindableObject page)
    {
        // Returns null when no icon was set.
        return (string)page.GetValue(SelectedIconProperty);
    }
}
