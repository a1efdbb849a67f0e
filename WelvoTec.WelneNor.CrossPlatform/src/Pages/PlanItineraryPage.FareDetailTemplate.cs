/*
 * Builds in code the view for one fare row: one grid cell holding a left-aligned name and a
 * right-aligned currency price, each coloured by app theme. Resources are looked up on the page
 * first, then on the application.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
	public partial class PlanItineraryPage
	{
		private View LoadDataTemplate()
		{
			var root = new Grid();

			var nameLabel = new Label();
			nameLabel.SetBinding(Label.TextProperty, "Name");
			nameLabel.SetOnAppTheme<object>(Label.TextColorProperty, GetStaticResource("light-text"), GetStaticResource("dark-text"));
			nameLabel.HorizontalOptions = LayoutOptions.Start;
			// Screen readers skip the name and read only the price label.
			AutomationProperties.SetIsInAccessibleTree(nameLabel, false);
			root.Children.Add(nameLabel);

			var priceLabel = new Label();
			priceLabel.SetBinding(Label.TextProperty, "Price", stringFormat: "{0:C2}");
			priceLabel.SetOnAppTheme<object>(Label.TextColorProperty, GetStaticResource("light-text"), GetStaticResource("dark-text"));
			priceLabel.HorizontalOptions = LayoutOptions.End;
			priceLabel.HorizontalTextAlignment = TextAlignment.End;
			AutomationProperties.SetIsInAccessibleTree(priceLabel, true);
			// Path "." hands the whole bound item to the converter, so the spoken description can
			// use more than the price.
			priceLabel.SetBinding(
				AutomationProperties.NameProperty,
				".",
				converter: (IValueConverter)GetStaticResource("FareDetailAccessibleDescriptionConverter"));
			root.Children.Add(priceLabel);

			return root;
		}

		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// A missing key throws while the template is built.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
