using System;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.i18n
{
    /// <summary>
    /// XAML markup extension giving the Strings resource named by Text; a key with no resource
    /// gives the key itself, so a missing translation shows up on screen.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            return Strings.ResourceManager.GetString(Text, Strings.Culture) ?? Text;
        }
    }
}
