using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// ContentView whose content the platform renderer clips to rounded corners.
    /// </summary>
    public class RoundedContentView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RoundedContentView), 0d);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
