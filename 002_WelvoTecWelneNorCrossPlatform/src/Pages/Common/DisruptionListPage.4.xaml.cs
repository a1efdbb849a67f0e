using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common
{
	public partial class DisruptionListPage : BaseRxContentPage<DisruptionListViewModel>
	{
		public DisruptionListPage() : base()
		{
			InitializeComponent();

			AfterBindings();
		}

		protected void AfterBindings()
		{
			// Waits half a second after each appearance before reloading, so the reload runs after
			// the page has settled; every appearance triggers a reload, not only the first.
			DidAppear.Delay(TimeSpan.FromSeconds(0.5), RxApp.MainThreadScheduler)
					 .InvokeCommand(ViewModel, vm => vm.DataReload);
		}

		/// <summary>
		/// Page resources take precedence over application resources; a key missing from both makes
		/// the application lookup throw.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}

		private Grid CreateNoticeItemView()
		{
			// The negative margins pull each row slightly left and up to offset the item style's
			// own spacing.
			var grid = new Grid
			{
				Style = (Style)FindResource("ListItemStyle"),
				ColumnSpacing = 12,
				Margin = new Thickness(-1, -5, 0, 0)
			};
			grid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
				(Color)FindResource("light-background"),
				(Color)FindResource("dark-background"));

			var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			// Binds through the page's BindingContext because the row's own BindingContext is the
			// notice, which has no tap command.
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ServiceNoticeTappedCommand", source: this));
			// The tapped notice itself is passed as the command parameter.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tapGesture);

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var severityImage = new Image { Style = (Style)FindResource("ListItemLeftImage") };
			severityImage.SetBinding(Image.SourceProperty, new Binding("NoticeSeverity", converter: (IValueConverter)FindResource("SeverityToImageConverter")));

			var iconContainer = new ContentView
			{
				StyleId = "iconContainer",
				MinimumWidthRequest = (double)FindResource("min-list-icon-size"),
				MinimumHeightRequest = (double)FindResource("min-list-icon-size"),
				Content = severityImage
			};
			grid.Children.Add(iconContainer);

			var textStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(-6, 0, 0, 0)
			};
			// Column 1 is the star column, so the text takes all width left between the icon and
			// the caret.
			Grid.SetColumn(textStack, 1);

			var lightText = (Color)FindResource("light-text");
			var darkText = (Color)FindResource("dark-text");

			var titleLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				LineBreakMode = LineBreakMode.TailTruncation
			};
			titleLabel.SetBinding(Label.TextProperty, "Title");
			titleLabel.SetAppThemeColor(Label.TextColorProperty, lightText, darkText);
			// The title carries the accessible description for the whole row, so the description
			// label is removed from the accessibility tree.
			titleLabel.SetBinding(AutomationProperties.NameProperty, "AccessibleDescription");
			textStack.Children.Add(titleLabel);

			var descriptionLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				LineBreakMode = LineBreakMode.TailTruncation
			};
			descriptionLabel.SetBinding(Label.TextProperty, "Description");
			descriptionLabel.SetAppThemeColor(Label.TextColorProperty, lightText, darkText);
			AutomationProperties.SetIsInAccessibleTree(descriptionLabel, false);
			textStack.Children.Add(descriptionLabel);

			grid.Children.Add(textStack);

			var caretImage = new Image { Style = (Style)FindResource("ListItemRightImage") };
			Grid.SetColumn(caretImage, 2);
			caretImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "btn_caret_light.png", "btn_caret_dark.png");
			grid.Children.Add(caretImage);

			// An invisible spacer across all three columns enforces the minimum row height even
			// when the text is short.
			var heightSpacer = new BoxView
			{
				HeightRequest = (double)FindResource("min-cell-height"),
				Opacity = 0
			};
			Grid.SetColumnSpan(heightSpacer, 3);
			grid.Children.Add(heightSpacer);

			return grid;
		}
	}
}
