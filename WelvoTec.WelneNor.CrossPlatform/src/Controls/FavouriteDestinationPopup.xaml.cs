/*
 * A modal popup that collects a name and an icon type for a new favourite destination and passes
 * them as a pair to a bound DoneCommand. Clicking an icon button in buttonsContainer highlights it
 * and sets FavouriteType from the button's CommandParameter. Name is kept in step with the entry
 * field and checked against the names of existing favourite destinations from IFavouritesService.
 * The Done button gets DoneCommand only while the name is non-empty and unused and an icon is
 * chosen. Icon highlights are cleared when the page disappears.
 */
#region Using

using Acr.UserDialogs;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows.Input;
using WelvoTec.WelneNor.CrossPlatform.Controls.Base;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamvvm;

#endregion

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavouriteDestinationPopup : ModalPopupPage
    {
        #region Commands

        /// <summary>
        /// The bound command receives the (Name, FavouriteType) tuple through
        /// doneButton.CommandParameter, and is attached to the button only while the input is
        /// valid.
        /// </summary>
        public static readonly BindableProperty DoneCommandProperty =
            BindableProperty.Create(nameof(DoneCommand), typeof(ReactiveCommand<Tuple<string, FavouriteType>, Unit>), typeof(FavouriteDestinationPopup));

        public static readonly BindableProperty CancelCommandProperty =
            BindableProperty.Create(nameof(CancelCommand), typeof(ReactiveCommand<Unit, Unit>), typeof(FavouriteDestinationPopup));

        public ReactiveCommand<Tuple<string, FavouriteType>, Unit> DoneCommand
        {
            get => (ReactiveCommand<Tuple<string, FavouriteType>, Unit>)GetValue(DoneCommandProperty);
            set => SetValue(DoneCommandProperty, value);
        }

        public ReactiveCommand<Unit, Unit> CancelCommand
        {
            get => (ReactiveCommand<Unit, Unit>)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The empty default keeps Done disabled until something is typed.
        /// </summary>
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(FavouriteDestinationPopup), string.Empty);

        /// <summary>
        /// PinnedDropPoint stands for "no icon chosen yet", which keeps Done disabled.
        /// </summary>
        public static readonly BindableProperty FavouriteTypeProperty =
            BindableProperty.Create(nameof(FavouriteType), typeof(FavouriteType), typeof(FavouriteDestinationPopup), FavouriteType.PinnedDropPoint);

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public FavouriteType FavouriteType
        {
            get => (FavouriteType)GetValue(FavouriteTypeProperty);
            set => SetValue(FavouriteTypeProperty, value);
        }

        #endregion

        #region Methods

        public FavouriteDestinationPopup()
        {
            InitializeComponent();
            AggresiveDisposable = true;
            CloseWhenBackgroundIsClicked = false;

            // Must follow InitializeComponent, because it walks the buttons that
            // InitializeComponent creates in buttonsContainer.
            SetupAccessibility();
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            this.WhenAnyValue(x => x.Name)
                .BindTo(this, v => v.nameEntry.Text)
                .DisposeWith(eventSubscriptions);

            // Together with the binding above, this makes a two-way sync; the loop settles because
            // setting a bindable property to an equal value raises no further change.
            this.WhenAnyValue(x => x.nameEntry.Text)
                .BindTo(this, v => v.Name)
                .DisposeWith(eventSubscriptions);

            // The message is empty while the name is unused; otherwise it names the clashing text.
            // For example, typing "Home" when a favourite destination called "Home" exists shows
            // the error formatted with "Home".
            this.WhenAnyValue(x => x.Name, c => IsNameValid(c))
                .Select(x => x ? string.Empty : string.Format(Strings.FavouriteDestination_PopupDialog_NameField_ErrorMessage, Name))
                .BindTo(this, v => v.nameValidation.Text)
                .DisposeWith(eventSubscriptions);

            // Refreshed on every change, so the command always receives the current name and type
            // rather than the values at the time of binding.
            this.WhenAnyValue(x => x.Name, x => x.FavouriteType)
                .Select(x => new Tuple<string, FavouriteType>(x.Item1, x.Item2))
                .BindTo(this, v => v.doneButton.CommandParameter)
                .DisposeWith(eventSubscriptions);

            // DoneCommand is part of the trigger, so a command assigned after the popup is built
            // still gets attached. For example, with Name "Gym" and FavouriteType still
            // PinnedDropPoint, the button is dimmed to 0.35 and has no command, so tapping it does
            // nothing.
            this.WhenAnyValue(x => x.Name, x => x.FavouriteType, x => x.DoneCommand)
                .Subscribe(x =>
                {
                    if (!x.Item1.IsNullOrEmpty() && x.Item2 != FavouriteType.PinnedDropPoint && IsNameValid(x.Item1))
                    {
                        doneButton.Opacity = 1;
                        doneButton.Command = x.Item3;
                    }
                    else
                    {
                        doneButton.Opacity = 0.35;
                        doneButton.Command = default(ICommand);
                    }
                })
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(x => x.CancelCommand)
                .BindTo(this, v => v.cancelButton.Command)
                .DisposeWith(eventSubscriptions);
        }

        public override Task ShowFor(int milliseconds)
        {
            // Timed display is rejected, so this popup must be shown and closed through its
            // commands.
            throw new NotSupportedException("TimeOptionPickerPopup does not support ShowFor method");
        }

        protected override void OnAppearingAnimationEnd()
        {
            // Focus is set only after the appearing animation has finished.
            nameEntry.Focus();
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Passing null clears every icon highlight but leaves FavouriteType unchanged.
            SetBackgroundColor(null, Color.Default);
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            // SetBackgroundColor also derives FavouriteType from this button's CommandParameter.
            SetBackgroundColor(button, (Color)Themes.Colors.Instance["brand-pink"]);
        }

        private void SetBackgroundColor(Button currentButton, Color color)
        {
            if (currentButton != null)
            {
                currentButton.BackgroundColor = color;

                // CommandParameter must be non-null here. Its text is parsed as an enum name, and
                // any unrecognised text becomes Other.
                FavouriteType = MatchType(currentButton.CommandParameter.ToString());

                // Clearing the other buttons keeps exactly one icon highlighted.
                buttonsContainer.Children.OfType<Button>().Where(x => x != currentButton).
                ForEach(x =>
                {
                    x.BackgroundColor = Color.Transparent;
                });
            }
            else
            {
                buttonsContainer.Children.OfType<Button>().
                ForEach(x =>
                {
                    x.BackgroundColor = Color.Transparent;
                });
            }
        }

        /// <summary>
        /// The type named by an icon button's CommandParameter; an unknown name counts as Other.
        /// </summary>
        public FavouriteType MatchType(string name)
        {
            return Enum.TryParse(name, out FavouriteType type) ? type : FavouriteType.Other;
        }

        private bool IsNameValid(string name)
        {
            // The service is resolved on each call, which happens on every Name change; if it
            // cannot be found, every name counts as invalid and Done stays disabled.
            var favouritesService = Xamvvm.XamvvmIoC.Resolve<IFavouritesService>();
            if (favouritesService == null)
                return false;

            // Only favourites whose type is a favourite destination are compared, and the
            // comparison is an exact, case-sensitive string match.
            return favouritesService.Favourites
                .Where(x => x.FavoutireType.IsFavouriteDestination())?.FirstOrDefault(x => x.Name == name) == null;
        }

        private void SetupAccessibility()
        {
            // Only ExtendedButton children get labels, while the highlight logic works on every
            // Button child.
            foreach (var button in buttonsContainer.Children.OfType<ExtendedButton>())
            {
                // The CommandParameter text serves as both the spoken name and the value placed
                // into the help text.
                var favouriteType = button.CommandParameter.ToString();
                var accessibilityLabel = string.Format(Strings.FavouriteDestination_PopupDialog_AccessibilityLabel_Format, favouriteType);

                // adding custom defined Accessibility information fields because on iOS the field is not visible by default
                if (Device.RuntimePlatform == "iOS")
                {
                    AutomationProperties.SetName(button, favouriteType);
                    AutomationProperties.SetHelpText(button, accessibilityLabel);
                }
            }
        }
        #endregion
    }
}
