/*
 * XAML markup extension that resolves a type name and returns the application-level Style stored
 * under that type's full name. It returns null when no type resolver is available or the resource
 * is not a Style.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform
{
    [ContentProperty(nameof(Type))]
    public class StyleExtension : IMarkupExtension
    {
        public string Type { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var xamlTypeResolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;

            if (xamlTypeResolver == null)
            {
                return null;
            }

            // Type is the content property, so the extension's positional argument is the XAML
            // type name to resolve.
            var xamlType = xamlTypeResolver.Resolve(Type, serviceProvider: null);

            return Application.Current.Resources[xamlType.FullName] as Style;
        }
    }
}
