using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common {
    public partial class DisruptionListPage : global::WelvoTec.WelneNor.CrossPlatform.Pages.Common.BaseRxContentPage<global::WelvoTec.WelneNor.CrossPlatform.ViewModels.Common.DisruptionListViewModel> {

        private sealed partial class DisruptionTemplates {

            internal sealed partial class ServiceNoticeItemTemplate {

                internal object LoadDataTemplate() {
                    var container = new Grid();
                    var iconContainer = new ContentView();

                    var nameScope = new NameScope();
                    NameScope.SetNameScope(container, nameScope);
                    ((INameScope)nameScope).RegisterName("iconContainer", iconContainer);
                    if (iconContainer.StyleId == null) {
                        iconContainer.StyleId = "iconContainer";
                    }

                    container.Style = (Style)FindResource("ListItemStyle");
                    container.ColumnSpacing = 12d;
                    container.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, FindResource("light-background"), FindResource("dark-background"));
                    container.Margin = new Thickness(-1d, -5d, 0d, 0d);

                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ServiceNoticeTappedCommand", source: FindReference("Page")));
                    tapGesture.NumberOfTapsRequired = 1;
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    container.GestureRecognizers.Add(tapGesture);

                    container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    iconContainer.MinimumWidthRequest = (double)FindResource("min-list-icon-size");
                    iconContainer.MinimumHeightRequest = (double)FindResource("min-list-icon-size");
                    var severityImage = new Image();
                    severityImage.SetBinding(Image.SourceProperty, new Binding(".NoticeSeverity", converter: (IValueConverter)FindResource("SeverityToImageConverter")));
                    severityImage.Style = (Style)FindResource("ListItemLeftImage");
                    iconContainer.Content = severityImage;
                    container.Children.Add(iconContainer);

                    var stack = new StackLayout();
                    Grid.SetColumn(stack, 1);
                    stack.VerticalOptions = LayoutOptions.Center;
                    stack.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stack.Margin = new Thickness(-6d, 0d, 0d, 0d);

                    var titleLabel = new Label();
                    titleLabel.SetBinding(Label.TextProperty, new Binding(".Title"));
                    titleLabel.SetOnAppTheme<object>(Label.TextColorProperty, FindResource("light-text"), FindResource("dark-text"));
                    titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                    titleLabel.SetBinding(AutomationProperties.NameProperty, new Binding("AccessibleDescription"));
                    stack.Children.Add(titleLabel);

                    var descriptionLabel = new Label();
                    descriptionLabel.SetBinding(Label.TextProperty, new Binding(".Description"));
                    descriptionLabel.SetOnAppTheme<object>(Label.TextColorProperty, FindResource("light-text"), FindResource("dark-text"));
                    descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                    AutomationProperties.SetIsInAccessibleTree(descriptionLabel, false);
                    stack.Children.Add(descriptionLabel);
                    container.Children.Add(stack);

                    var caretImage = new Image();
                    Grid.SetColumn(caretImage, 2);
                    caretImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "btn_caret_light.png", "btn_caret_dark.png");
                    caretImage.Style = (Style)FindResource("ListItemRightImage");
                    container.Children.Add(caretImage);

                    var heightSpacer = new BoxView();
                    heightSpacer.HeightRequest = (double)FindResource("min-cell-height");
                    Grid.SetColumnSpan(heightSpacer, 3);
                    heightSpacer.Opacity = 0d;
                    container.Children.Add(heightSpacer);

                    return container;
                }

                private object FindResource(string key) {
                    foreach (var value in parentValues) {
                        if (value is VisualElement visual && visual.Resources.TryGetValue(key, out var resource)) {
                            return resource;
                        }
                    }
                    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appResource)) {
                        return appResource;
                    }
                    return null;
                }

                private object FindReference(string name) {
                    foreach (var value in parentValues) {
                        if (value is Element element) {
                            var found = element.FindByName<object>(name);
                            if (found != null) {
                                return found;
                            }
                        }
                    }
                    return null;
                }
            }
        }
    }
}
