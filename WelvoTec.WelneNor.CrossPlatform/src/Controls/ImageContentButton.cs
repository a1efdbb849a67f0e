/*
 * Builds a one-row tappable control: a horizontal stack holds an image, a label and a caret image,
 * and the constructor wires them to the control's own bindable properties. Changing Orientation
 * rebuilds the row order through ArrangeContent, and every other property reaches the child views
 * by binding. Each tap first raises SingleTap and then runs Command with CommandParameter if
 * CanExecute allows it. Listeners of the event are therefore told even when the command is null or
 * disabled.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Tappable row of an image and a text, on the side Orientation gives, with an optional
    /// disclosure caret at the end. A tap runs Command when it can execute.
    /// </summary>
    public class ImageContentButton : ContentView
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ImageContentButton));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageContentButton));

        /// <summary>
        /// Color.Default leaves the label's own default text colour in place.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ImageContentButton), Color.Default);

        /// <summary>
        /// The change callback reorders the row at once. The constructor also calls ArrangeContent,
        /// because the callback does not run for the default ImageToLeft.
        /// </summary>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(ImageContentOrientation), typeof(ImageContentButton), ImageContentOrientation.ImageToLeft,
                                    propertyChanged: (b, o, n) => ((ImageContentButton)b).ArrangeContent());

        /// <summary>
        /// The caret is shown by default; false hides it through the binding on its IsVisible.
        /// </summary>
        public static readonly BindableProperty ShowDisclosureIndicatorProperty =
            BindableProperty.Create(nameof(ShowDisclosureIndicator), typeof(bool), typeof(ImageContentButton), true);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageContentButton));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageContentButton));

        private readonly StackLayout _container = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 8 };
        /// <summary>
        /// The image is fixed at 24 by 24 units, so icons of different source sizes line up.
        /// </summary>
        private readonly Image _image = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// FillAndExpand lets the label take the spare width, which pushes the caret to the end of
        /// the row.
        /// </summary>
        private readonly Label _label = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Image _disclosureIndicator = new Image { VerticalOptions = LayoutOptions.Center };

        public ImageContentButton()
        {
            _image.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));
            _label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            _label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            _disclosureIndicator.SetBinding(IsVisibleProperty, new Binding(nameof(ShowDisclosureIndicator), source: this));
            // The caret picks its light or dark image file from the current app theme.
            _disclosureIndicator.SetOnAppTheme<ImageSource>(Xamarin.Forms.Image.SourceProperty, "btn_caret_light.png", "btn_caret_dark.png");
            // The children are arranged before the container becomes Content.
            ArrangeContent();
            Content = _container;

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    SingleTap?.Invoke(this, EventArgs.Empty);
                    // Comparing with true treats a null Command like one that cannot execute.
                    if (Command?.CanExecute(CommandParameter) == true)
                    {
                        Command.Execute(CommandParameter);
                    }
                })
            });
        }

        public event EventHandler SingleTap;

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public ImageContentOrientation Orientation
        {
            get => (ImageContentOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public bool ShowDisclosureIndicator
        {
            get => (bool)GetValue(ShowDisclosureIndicatorProperty);
            set => SetValue(ShowDisclosureIndicatorProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Show and Hide only toggle IsVisible. The bindings and property values are kept while the
        /// control is hidden.
        /// </summary>
        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        private void ArrangeContent()
        {
            // Clearing first lets the method run again on each Orientation change without adding
            // children twice.
            _container.Children.Clear();
            // Only ImageToRight puts the label first. Any other value gives image then label, so
            // ImageToLeft yields image, label, caret.
            if (Orientation == ImageContentOrientation.ImageToRight)
            {
                _container.Children.Add(_label);
                _container.Children.Add(_image);
            }
            else
            {
                _container.Children.Add(_image);
                _container.Children.Add(_label);
            }

            // The caret is added last whatever the orientation.
            _container.Children.Add(_disclosureIndicator);
        }
    }
}
