using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Effects
{
    /// <summary>
    /// Attached flag for labels whose text must never be cut to a line limit.
    /// </summary>
    public static class LabelEffects
    {
        public static readonly BindableProperty IsLongLabelProperty =
            BindableProperty.CreateAttached("IsLongLabel", typeof(bool), typeof(LabelEffects), false);

        public static bool GetIsLongLabel(BindableObject view) => (bool)view.GetValue(IsLongLabelProperty);

        public static void SetIsLongLabel(BindableObject view, bool value) => view.SetValue(IsLongLabelProperty, value);
    }
}
