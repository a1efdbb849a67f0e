/*
 * Wraps a XAML-defined color resource dictionary and keeps one shared instance, created when the
 * class initializes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Themes
{
    public partial class Colors : ResourceDictionary
    {
        public static Colors Instance = new Colors();

        public Colors()
        {
            // Loads the entries declared in the XAML; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
