/*
 * Resource dictionary whose entries come from the paired XAML markup, loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Themes
{
    [Preserve]
    public partial class Default : ResourceDictionary
    {
        public Default ()
        {
            // Fills this dictionary from the XAML; skipping it leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
