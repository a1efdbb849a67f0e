/*
 * Turns a size name into a Label font size from Device.GetNamedSize, for use in XAML; because
 * Source is the content property, the name can be written inline.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    [ContentProperty("Source")]
    public class FontSizeExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            switch (Source)
            {
                case "Micro":
                    return Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                case "Medium":
                    return Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                case "Large":
                    return Device.GetNamedSize(NamedSize.Large, typeof(Label));
                case "ExtraLarge":
                    // ExtraLarge has no NamedSize of its own, so it is the Large size times 1.5; a
                    // Large of 22 gives 33.
                    return Device.GetNamedSize(NamedSize.Large, typeof(Label)) * 1.5;
                case "Small":
                    return Device.GetNamedSize(NamedSize.Small, typeof(Label));
                // Any other name, including null or a different letter case, falls back to the
                // Default size.
                default:
                    return Device.GetNamedSize(NamedSize.Default, typeof(Label));
            }
        }
    }
}
