/*
 * Builds the whole popup in code: a title bound to Title, a row with one button per time option,
 * the inline picker, and Cancel and Done buttons, all inside a themed frame. The picker shares
 * SelectedDateTime two-way and SelectedTimeOption one-way with the popup, so callers read and set
 * the choice only through the popup's properties. An option button only sets SelectedTimeOption,
 * and the change callback then updates the picker and the button dimming. Done and Cancel only
 * execute their commands and do not close the popup themselves.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Controls.Base;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Popup to pick a date and time and, with ShowTimeOptionButtons, how it is meant (leaving now,
    /// leave after, arrive before, last service). Done passes the option and date and time to
    /// DoneCommand; "leaving now" and "last" hide the time, which they do not use.
    /// </summary>
    public class TimeOptionPickerPopup : ModalPopupPage
    {
        public static readonly BindableProperty ShowTimeOptionButtonsProperty =
            BindableProperty.Create(nameof(ShowTimeOptionButtons), typeof(bool), typeof(TimeOptionPickerPopup), true);

        /// <summary>
        /// Options are matched by their localized button text, so a value that is not one of the
        /// four leaves every button dimmed and the time visible. The default empty string fires no
        /// change callback, so until an option is set every button stays at full strength.
        /// </summary>
        public static readonly BindableProperty SelectedTimeOptionProperty =
            BindableProperty.Create(nameof(SelectedTimeOption), typeof(string), typeof(TimeOptionPickerPopup), string.Empty,
                                    propertyChanged: (b, o, n) => ((TimeOptionPickerPopup)b).OnSelectedTimeOptionChanged((string)n));

        public static readonly BindableProperty SelectedDateTimeProperty =
            BindableProperty.Create(nameof(SelectedDateTime), typeof(DateTime), typeof(TimeOptionPickerPopup), DateTime.Now, BindingMode.TwoWay);

        private readonly StackLayout _optionButtons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
        /// <summary>
        /// MinimumDate is read once, when the popup is built. A popup kept past midnight still
        /// allows days from the day it was built.
        /// </summary>
        private readonly InlineDateTimePicker _picker = new InlineDateTimePicker { MinimumDate = DateTime.Today };

        public TimeOptionPickerPopup()
        {
            // Tapping the background does not close the popup, so it ends only through the
            // buttons' commands or through code.
            CloseWhenBackgroundIsClicked = false;

            var title = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            foreach (var option in new[] { Strings.TimeSelection_Option_LeavingNow, Strings.TimeSelection_Option_LeaveAfter, Strings.TimeSelection_Option_ArriveBefore, Strings.TimeSelection_Option_Last })
            {
                // Each lambda captures its own option, because foreach gives a fresh variable on
                // each pass.
                _optionButtons.Children.Add(new Button { Text = option, Command = new Command(() => SelectedTimeOption = option) });
            }

            _optionButtons.SetBinding(IsVisibleProperty, new Binding(nameof(ShowTimeOptionButtons), source: this));
            _picker.SetBinding(InlineDateTimePicker.SelectedDateTimeProperty, new Binding(nameof(SelectedDateTime), BindingMode.TwoWay, source: this));
            // One-way, so the picker reads the option to build its summary but never changes it.
            _picker.SetBinding(InlineDateTimePicker.SelectedTimeOptionProperty, new Binding(nameof(SelectedTimeOption), source: this));

            var doneButton = new Button { Text = Strings.Prompt_OK_Title };
            // With no DoneCommand set, the tap does nothing. The tuple takes the option and date
            // and time as they are at the moment of the tap.
            doneButton.Clicked += (sender, e) => ((ICommand)DoneCommand)?.Execute(Tuple.Create(SelectedTimeOption, SelectedDateTime));
            AutomationProperties.SetHelpText(doneButton, Strings.Accessibility_TimePicker_Done_HelpText);

            var cancelButton = new Button { Text = Strings.Prompt_Cancel_Title };
            cancelButton.Clicked += (sender, e) => ((ICommand)CancelCommand)?.Execute(null);
            AutomationProperties.SetHelpText(cancelButton, Strings.Accessibility_TimePicker_Cancel_HelpText);

            var frame = new Frame
            {
                Margin = 20,
                VerticalOptions = LayoutOptions.Center,
                Content = new StackLayout
                {
                    Children =
                    {
                        title,
                        _optionButtons,
                        _picker,
                        new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { cancelButton, doneButton } }
                    }
                }
            };
            // The frame's background follows the app theme, using the light and dark entries of
            // the shared colour table.
            frame.SetAppThemeColor(BackgroundColorProperty, (Color)Colors.Instance["light-background"], (Color)Colors.Instance["dark-background"]);
            Content = frame;
        }

        public bool ShowTimeOptionButtons
        {
            get => (bool)GetValue(ShowTimeOptionButtonsProperty);
            set => SetValue(ShowTimeOptionButtonsProperty, value);
        }

        public string SelectedTimeOption
        {
            get => (string)GetValue(SelectedTimeOptionProperty);
            set => SetValue(SelectedTimeOptionProperty, value);
        }

        public DateTime SelectedDateTime
        {
            get => (DateTime)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        public ReactiveCommand<Tuple<string, DateTime>, Unit> DoneCommand { get; set; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; set; }

        public override Task ShowFor(int milliseconds)
        {
            // Calling ShowFor always throws. Show the popup with Show and close it with Dismiss.
            throw new NotSupportedException("TimeOptionPickerPopup does not support ShowFor method");
        }

        /// <summary>
        /// The chosen option's button is shown at full strength and the others dimmed.
        /// </summary>
        private void OnSelectedTimeOptionChanged(string option)
        {
            // For leaving now and last, the picker hides the time and shows its summary of the
            // option instead.
            _picker.TimeIsVisible = option != Strings.TimeSelection_Option_LeavingNow && option != Strings.TimeSelection_Option_Last;
            foreach (var button in _optionButtons.Children.OfType<Button>())
            {
                button.Opacity = button.Text == option ? 1 : 0.5;
            }
        }
    }
}
