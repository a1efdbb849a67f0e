/*
 * Builds, in code, the list cell shown for one search result: a ViewCell whose grid holds an icon
 * column and a stack with a title and a description, all bound to the item's properties. Styles,
 * colours and converters come from FindResource, which looks in the resource dictionaries of
 * parentValues before the application's. The title highlights the text typed into the page's
 * search bar, found through FindSearchBar. parentValues should be set before LoadDataTemplate
 * runs; otherwise only application resources are found and the highlight has no search bar source.
 */
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Imports.HighlightMarker;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
	public partial class SearchPage : BaseRxContentPage<SearchViewModel>, IModalPage
	{
		private sealed partial class SearchItemTemplate
		{
			/// <summary>
			/// Searched in array order by FindResource, so an earlier parent's key shadows a later
			/// one. Also searched for the SearchPage that owns the search bar. May be null.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				Grid grid = new Grid();
				grid.Style = (Style)FindResource("ListItemStyle");
				grid.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("light-background"), FindResource("dark-background"));
				grid.ColumnSpacing = 12.0;
				// Column 0 is a fixed 30 wide to hold the 20x20 icon plus its 5 left margin;
				// column 1 sizes to the text.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				Image image = new Image();
				Grid.SetColumn(image, 0);
				// Path "." hands the whole item to the converter, so the icon can depend on any of
				// its members.
				image.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("SearchItemIconConverter")));
				image.WidthRequest = 20.0;
				image.HeightRequest = 20.0;
				image.HorizontalOptions = LayoutOptions.Center;
				image.VerticalOptions = LayoutOptions.Center;
				image.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
				AutomationProperties.SetIsInAccessibleTree(image, false);
				grid.Children.Add(image);

				StackLayout stackLayout = new StackLayout();
				Grid.SetColumn(stackLayout, 1);
				stackLayout.VerticalOptions = LayoutOptions.Center;

				MultilineLabel titleLabel = new MultilineLabel();
				titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, titleLabel);
				titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
				titleLabel.SetValue(MultilineLabel.LinesProperty, 1);
				titleLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("light-text"), FindResource("dark-text"));
				titleLabel.SetBinding(AutomationProperties.NameProperty, new Binding("AccessibleDescription"));
				titleLabel.SetBinding(AutomationProperties.HelpTextProperty, new Binding("AccessibleHelpText"));
				// The highlighted text follows the search bar's Text live, so highlights update as
				// the user types.
				titleLabel.SetBinding(TextHighlightBehavior.HighlightedTextProperty, new Binding("Text", source: FindSearchBar()));
				titleLabel.SetBinding(TextHighlightBehavior.FullTextProperty, new Binding("Title"));
				titleLabel.SetOnAppTheme(TextHighlightBehavior.ForegroundProperty, FindResource("light-link"), FindResource("dark-link"));
				titleLabel.VerticalTextAlignment = TextAlignment.Center;
				stackLayout.Children.Add(titleLabel);

				Label descriptionLabel = new Label();
				descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Small, descriptionLabel);
				descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
				descriptionLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("light-text"), FindResource("dark-text"));
				// Visibility uses the same Description value through NotNullOrEmptyConverter, so
				// the label can be hidden when there is nothing to show.
				descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: (IValueConverter)FindResource("NotNullOrEmptyConverter")));
				AutomationProperties.SetIsInAccessibleTree(descriptionLabel, false);
				stackLayout.Children.Add(descriptionLabel);

				grid.Children.Add(stackLayout);

				ViewCell viewCell = new ViewCell();
				viewCell.View = grid;
				return viewCell;
			}

			private object FindSearchBar()
			{
				// Takes the first SearchPage among the parents. With a null array or no page, this
				// yields null and so does the search bar lookup.
				SearchPage page = parentValues?.OfType<SearchPage>().FirstOrDefault();
				return page?.FindByName<object>("searchBar");
			}

			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						// Parents that are not VisualElements, or have no resources, are skipped.
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
						{
							return value;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
				{
					return appValue;
				}
				// Reached when no parent and no application resource has the key, so the casts at
				// call sites get null.
				return null;
			}
		}
	}
}
