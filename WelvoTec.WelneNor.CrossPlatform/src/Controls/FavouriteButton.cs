/*
 * Provides a favourite toggle button, built on ImageContentButton, whose icon and screen-reader
 * name follow bindable state. The constructor sets light-theme text and icon and the add-stop
 * accessibility strings, then hides the button. A change to IsFavourite or FavouriteType rebuilds
 * the icon and recomputes the automation name, a change to IsDarkMode only rebuilds the icon, and
 * ShowText switches the label on or off. RebuildUi is the only place the button is shown again, so
 * it stays hidden until one of those three properties changes to a new value.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using i18nStrings = WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings;
    using global::Xamarin.Forms;
    using WelvoTec.WelneNor.CrossPlatform.Themes;

    /// <summary>
    /// Favourite button.
    /// </summary>
    public class FavouriteButton : ImageContentButton
    {
        /// <summary>
        /// Defaults to false. Change callbacks run only when the value actually differs, so binding
        /// false onto a new button never calls RebuildUi and the button stays hidden.
        /// </summary>
        public static readonly BindableProperty IsFavouriteProperty =
            BindableProperty.Create(
                nameof(IsFavourite),
                typeof(bool),
                typeof(FavouriteButton),
                false,
                BindingMode.OneWay,
                null,
                OnFavouritePropertyChanged,
                null,
                null,
                null);

        /// <summary>
        /// Defaults to true, which matches the text set in the constructor, so only a change to
        /// false has a visible effect.
        /// </summary>
        public static readonly BindableProperty ShowTextProperty =
            BindableProperty.Create(
                nameof(ShowText),
                typeof(bool),
                typeof(FavouriteButton),
                true,
                BindingMode.OneWay,
                null,
                OnShowTextPropertyChanged,
                null,
                null,
                null);

        /// <summary>
        /// Shares OnFavouritePropertyChanged with IsFavourite because the type decides which
        /// accessible name is used when the item is not a favourite.
        /// </summary>
        public static readonly BindableProperty FavouriteTypeProperty =
            BindableProperty.Create(
                nameof(FavouriteType),
                typeof(FavouriteType),
                typeof(FavouriteButton),
                FavouriteType.NicknameStop,
                BindingMode.OneWay,
                null,
                OnFavouritePropertyChanged,
                null,
                null,
                null);

        /// <summary>
        /// Routes to OnUiPropertyChanged, which swaps between the dark and light icons without
        /// touching the accessible name.
        /// </summary>
        public static readonly BindableProperty IsDarkModeProperty =
            BindableProperty.Create(
                nameof(IsDarkMode),
                typeof(bool),
                typeof(RealTimeDelayButton),
                false,
                BindingMode.OneWay,
                null,
                OnUiPropertyChanged,
                null,
                null,
                null);

        /// <summary>
        /// Initializes a new instance of the <see cref="FavouriteButton"/> class.
        /// </summary>
        public FavouriteButton()
        {
            this.Orientation = ImageContentOrientation.ImageToRight;
            // The initial state matches a stop that is not a favourite, in light mode. TextColor
            // is set only here and does not follow IsDarkMode.
            this.Text = i18nStrings.Favourites_Add;
            this.TextColor = (Color)Colors.Instance["light-text"];
            this.Image = "ico_favourite_light";

            this.SetAutomationPropertiesName(i18nStrings.Add_Stop_To_Favourites);
            this.SetAutomationPropertiesHelpText(i18nStrings.Accessibility_Add_Stop_To_Favourites);

            // Hide until show is called.
            this.Hide();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the service or stop is favourited.
        /// </summary>
        public bool IsFavourite
        {
            get => (bool)GetValue(IsFavouriteProperty);
            set => SetValue(IsFavouriteProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the text label. If false, only the image is shown.
        /// </summary>
        public bool ShowText
        {
            get => (bool)GetValue(ShowTextProperty);
            set => SetValue(ShowTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the type of favourite - stop or service.
        /// </summary>
        public FavouriteType FavouriteType
        {
            get => (FavouriteType)GetValue(FavouriteTypeProperty);
            set => SetValue(FavouriteTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if the UI should be dark mode.
        /// </summary>
        public bool IsDarkMode
        {
            get => (bool)GetValue(IsDarkModeProperty);
            set => SetValue(IsDarkModeProperty, value);
        }

        /// <summary>
        /// Reads ShowText from the button rather than from newValue. When it is true the label is
        /// always the add text, whatever IsFavourite holds.
        /// </summary>
        private static void OnShowTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is FavouriteButton favouriteButton)
            {
                favouriteButton.Text = favouriteButton.ShowText ? i18nStrings.Favourites_Add : string.Empty;
            }
        }

        /// <summary>
        /// Both values are read from the button after the change, so the new value is already in
        /// place. The icon is rebuilt first, then the automation name is replaced; the help text
        /// set in the constructor is left unchanged.
        /// </summary>
        private static void OnFavouritePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is FavouriteButton favouriteButton)
            {
                var isFavourite = favouriteButton.IsFavourite;
                var type = favouriteButton.FavouriteType;

                favouriteButton.RebuildUi();
                var accessibleDescription = GetAccessibleDescription(isFavourite, type);

                favouriteButton.SetAutomationPropertiesName(accessibleDescription);
            }
        }

        private static void OnUiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is FavouriteButton favouriteButton)
            {
                favouriteButton.RebuildUi();
            }
        }

        /// <summary>
        /// The type is checked only when the item is not a favourite. For example, isFavourite
        /// false with FavouriteType.Stop or NicknameStop gives the add-stop string, and any other
        /// type gives the add-service string. isFavourite true gives the service description joined
        /// to the remove string by a comma and space, whatever the type.
        /// </summary>
        private static string GetAccessibleDescription(bool isFavourite, FavouriteType type)
        {
            if (isFavourite)
            {
                return $"{i18nStrings.Accessibility_FavouriteService_Description}, {i18nStrings.Accessibility_Remove_From_Favourites}";
            }

            // Not favourite. Work out if it is a service or a stop.
            if (type == FavouriteType.NicknameStop || type == FavouriteType.Stop)
            {
                return i18nStrings.Accessibility_Add_Stop_To_Favourites;
            }

            return i18nStrings.Accessibility_Add_Service_To_Favourites;
        }

        /// <summary>
        /// Shows the button, then picks one of four icons from the two flags. A favourite gets
        /// ico_favourite_dark or ico_favourite_light, and a non-favourite gets the matching _off_
        /// variant, with IsDarkMode choosing the dark one.
        /// </summary>
        private void RebuildUi()
        {
            this.Show();
            if (this.IsFavourite)
            {
                if (this.IsDarkMode)
                {
                    this.Image = "ico_favourite_dark";
                }
                else
                {
                    this.Image = "ico_favourite_light";
                }
            }
            else
            {
                if (this.IsDarkMode)
                {
                    this.Image = "ico_favourite_off_dark";
                }
                else
                {
                    this.Image = "ico_favourite_off_light";
                }
            }
        }
    }
}
