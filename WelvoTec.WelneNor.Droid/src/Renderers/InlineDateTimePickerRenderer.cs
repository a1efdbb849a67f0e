/*
 * Shows the cross-platform inline date-time picker as a vertical Android layout. The layout holds
 * a native time picker, a label that replaces the picker when time is hidden, and a row with
 * earlier and later buttons around a tappable date label. User edits flow from these views into
 * Element.SelectedDateTime. Model property changes flow back through UpdateFromModel,
 * UpdateTimeIsVisible and UpdateSelectedTimeOption, which read the view fields, so the Create
 * helpers must run before them. Date moves are held between the element's minimum and maximum
 * days. A theme-change message rebuilds the whole view tree so text colors follow the current
 * theme.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamvvm;
using Button = Android.Widget.Button;
using Color = Android.Graphics.Color;
using GravityFlags = Android.Views.GravityFlags;
using Object = Java.Lang.Object;
using ThemeChangedMessage = WelvoTec.WelneNor.CrossPlatform.Messages.ThemeChangedMessage;
using TimePicker = Android.Widget.TimePicker;
using View = Android.Views.View;
using Xamarin.Essentials;

[assembly: ExportRenderer(typeof(InlineDateTimePicker), typeof(WelvoTec.WelneNor.Droid.Renderers.InlineDateTimePickerRenderer))]
namespace WelvoTec.WelneNor.Droid.Renderers
{
    public class InlineDateTimePickerRenderer : ViewRenderer<InlineDateTimePicker, LinearLayout>
    {
        /// <summary>
        /// Makes Dispose run its teardown only once, even if it is called again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Root passed to SetNativeControl; it holds the time picker, the no-time label and the
        /// date row, in that order.
        /// </summary>
        private LinearLayout _host;

        private TimePicker _timePicker;
        /// <summary>
        /// Shown in place of the time picker when TimeIsVisible is false; its text comes from
        /// UpdateSelectedTimeOption.
        /// </summary>
        private TextView _noTimeShownLabel;

        private LinearLayout _dateScrollerContainer;
        private Button _earlierButton;
        private TextView _dateLabel;
        private Button _laterButton;

        /// <summary>
        /// Colors are applied only when views are created, so existing views keep their colors
        /// until the theme handler rebuilds them.
        /// </summary>
        private static readonly Android.Graphics.Color LIGHT_TEXT_COLOR = new Android.Graphics.Color(34, 34, 34);
        private static readonly Android.Graphics.Color DARK_TEXT_COLOR = new Android.Graphics.Color(240, 240, 242);
        private IThemeService _themeService;

        public InlineDateTimePickerRenderer(Context context) : base(context)
        {
            // Resolved before any view is built, because the Create helpers ask it for the current
            // theme.
            this._themeService = XamvvmIoC.Resolve<IThemeService>();

            // Register for changes to the theme so that the controls can be updated.
            MessagingCenter.Subscribe<ThemeChangedMessage>(this, "ThemeChangedMessage", (ThemeChangedMessage message) =>
            {
                // Repeats the construction in OnElementChanged with new views whose colors match
                // the new theme, then swaps them in as the native control and refreshes all three
                // aspects from Element.
                _host = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                _host.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center };

                _timePicker = CreateNativeTimePicker();
                _noTimeShownLabel = CreateNoTimeShownLabel();
                _dateScrollerContainer = CreateDateScrollerContainer();
                _host.AddView(_timePicker);
                _host.AddView(_noTimeShownLabel);
                _host.AddView(_dateScrollerContainer);

                SetNativeControl(_host);

                UpdateFromModel();
                UpdateTimeIsVisible();
                UpdateSelectedTimeOption();
            });
        }

        protected override void OnElementChanged(ElementChangedEventArgs<InlineDateTimePicker> e)
        {
            base.OnElementChanged(e);

            // On detach there is no element to read, so the existing views are left as they are.
            if (e.NewElement == null)
            {
                return;
            }

            // Views are built once per renderer; a later element swap reuses them and only reruns
            // the updates below.
            if (Control == null)
            {
                _host = new LinearLayout(Context) { Orientation = Orientation.Vertical };
                _host.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center };

                _timePicker = CreateNativeTimePicker();
                _noTimeShownLabel = CreateNoTimeShownLabel();
                _dateScrollerContainer = CreateDateScrollerContainer();
                _host.AddView(_timePicker);
                _host.AddView(_noTimeShownLabel);
                _host.AddView(_dateScrollerContainer);

                SetNativeControl(_host);
            }

            UpdateFromModel();
            UpdateTimeIsVisible();
            UpdateSelectedTimeOption();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A format change alters only the date label's text, so it takes the same refresh path
            // as a new date.
            if (e.PropertyName == InlineDateTimePicker.SelectedDateTimeProperty.PropertyName ||
                e.PropertyName == InlineDateTimePicker.DateFormatProperty.PropertyName)
            {
                UpdateFromModel();
            }

            if (e.PropertyName == InlineDateTimePicker.TimeIsVisibleProperty.PropertyName)
            {
                UpdateTimeIsVisible();
            }

            if (e.PropertyName == InlineDateTimePicker.SelectedTimeOptionProperty.PropertyName)
            {
                UpdateSelectedTimeOption();
            }
        }

        private TimePicker CreateNativeTimePicker()
        {
            TimePicker timePicker;

            // The styled constructor is used from Lollipop (API 21) on; older devices get the
            // default look.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                timePicker = new TimePicker(Context, null, 0, Resource.Style.TimePickerThemeOverride);
            }
            else
            {
                timePicker = new TimePicker(Context);
            }

            timePicker.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Unsubscribed again in Dispose.
            timePicker.TimeChanged += TimePicker_TimeChanged;

            return timePicker;
        }

        private void TimePicker_TimeChanged(object sender, TimePicker.TimeChangedEventArgs e)
        {
            // Keeps the selected day and replaces only the hour and minute, with seconds set to
            // zero; 09:15 on a given day changed to 14:30 becomes 14:30:00 on that same day. The
            // resulting property change calls UpdateFromModel, whose guard then finds the picker
            // already matching.
            Element.SelectedDateTime = new DateTime(Element.SelectedDateTime.Year, Element.SelectedDateTime.Month, Element.SelectedDateTime.Day, e.HourOfDay, e.Minute, 0, DateTimeKind.Local);
        }

        private TextView CreateNoTimeShownLabel()
        {
            var label = new TextView(Context);
            label.Gravity = GravityFlags.Center;
            // Padding is in raw pixels, while TextSize is in scaled points.
            label.SetPadding(40, 220, 40, 200);
            label.TextSize = 16;

            if (_themeService.ShouldDisplayDarkMode())
            {
                label.SetTextColor(DARK_TEXT_COLOR);
            }
            else
            {
                label.SetTextColor(LIGHT_TEXT_COLOR);
            }

            return label;
        }

        private LinearLayout CreateDateScrollerContainer()
        {
            Android.Graphics.Color textColor;

            if (_themeService.ShouldDisplayDarkMode())
            {
                textColor = DARK_TEXT_COLOR;
            }
            else
            {
                textColor = LIGHT_TEXT_COLOR;
            }

            var container = new LinearLayout(Context) {Orientation = Orientation.Horizontal};
            container.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { Gravity = Android.Views.GravityFlags.Center };

            // Each arrow shifts the date by one day; at the minimum or maximum day ChangeDate
            // refuses the move, so the tap does nothing.
            _earlierButton = new Button(container.Context) { Text = "<", TextSize = 30 };
            _earlierButton.SetTextColor(textColor);
            _earlierButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _earlierButton.Click += (sender, e) => { ChangeDate(-1); };

            // Weight 1 gives the label all the width left between the two buttons.
            _dateLabel = new TextView(container.Context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { Weight = 1 }, Gravity = GravityFlags.CenterHorizontal, TextSize = 16 };
            _dateLabel.SetPadding(0, 60, 0, 0);
            _dateLabel.SetTextColor(textColor);
            _dateLabel.Click += ShowDateChangeDialog;

            _laterButton = new Button(container.Context) { Text = ">", TextSize = 30 };
            _laterButton.SetTextColor(textColor);
            _laterButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _laterButton.Click += (sender, e) => { ChangeDate(1); };

            container.AddView(_earlierButton);
            container.AddView(_dateLabel);
            container.AddView(_laterButton);

            return container;
        }

        private void DatePickerDialog_DateChanged(DateTime obj)
        {
            // Only the picked day is used; the current hour and minute are kept. ChangeDate(0)
            // then refreshes the date label and the no-time text when that day lies within the
            // limits.
            Element.SelectedDateTime = new DateTime(obj.Year, obj.Month, obj.Day, Element.SelectedDateTime.Hour, Element.SelectedDateTime.Minute, 0, DateTimeKind.Local);
            ChangeDate(0);
        }

        private void ShowDateChangeDialog(object sender, EventArgs e)
        {
            // The dialog gets the current selection and both limits, and reports the chosen day
            // through DatePickerDialog_DateChanged.
            var dialog = DatePickerFragment.NewInstance(Element.SelectedDateTime, Element.MinimumDate, Element.MaximumDate, DatePickerDialog_DateChanged);
            // The dialog is shown on the FragmentManager of the activity reported by the
            // CurrentActivity plugin.
            dialog.Show(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.FragmentManager,
                        DatePickerFragment.TAG);
        }

        /// <summary>
        /// Returns whether the move was applied. For example, if the maximum is day X and day X at
        /// 10:00 is selected, an offset of +1 gives day X+1, which is past X, so it returns false
        /// and nothing changes.
        /// </summary>
        private bool ChangeDate(int offsetByDays)
        {
            DateTime newDate = Element.SelectedDateTime.AddDays(offsetByDays);
            // Comparing date parts on both sides means a limit whose own value holds a time of
            // day still allows the whole of that day.
            if (newDate.Date < Element.MinimumDate.Date ||
                newDate.Date > Element.MaximumDate.Date)
            {
                return false;
            }

            Element.SelectedDateTime = newDate;

            UpdateFromModel();
            // The no-time text contains the formatted date, so it must be rebuilt after every date
            // change.
            UpdateSelectedTimeOption();

            return true;
        }

        private void UpdateFromModel()
        {
            // Updated the date header label.
            var dt = Element.SelectedDateTime;

            // ToLocalTime leaves a Local value unchanged but treats an Unspecified value as UTC.
            // Today and tomorrow get relative labels; any other day is formatted from the
            // unconverted value with the element's DateFormat.
            var date = dt.ToLocalTime().Date;
            if (date == DateTime.Today)
            {
                _dateLabel.Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Strings.TimeSelection_Relative_Date_Today);
            }
            else if (date == DateTime.Today.AddDays(1))
            {
                _dateLabel.Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Strings.TimeSelection_Relative_Date_Tomorrow);
            }
            else
            {
                _dateLabel.Text = Element.SelectedDateTime.ToString(Element.DateFormat);
            }

            // Updated the time picker.
            if (dt.Hour != (int)_timePicker.CurrentHour ||
               dt.Minute != (int)_timePicker.CurrentMinute)
            {
                // The Hour and Minute properties exist from Marshmallow (API 23); older versions
                // use CurrentHour and CurrentMinute as Java Integers.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    _timePicker.Hour = dt.Hour;
                    _timePicker.Minute = dt.Minute;
                }
                else
                {
                    if (dt.Hour != _timePicker.CurrentHour.IntValue())
                    {
                        _timePicker.CurrentHour = (Java.Lang.Integer)dt.Hour;
                    }
                    if (dt.Minute != _timePicker.CurrentMinute.IntValue())
                    {
                        _timePicker.CurrentMinute = (Java.Lang.Integer)dt.Minute;
                    }
                }
            }
        }

        private void UpdateTimeIsVisible()
        {
            // One of the picker and the label is visible at a time; Gone removes a view from
            // layout, so the label takes the picker's place.
            if (Element.TimeIsVisible)
            {
                _timePicker.Visibility = ViewStates.Visible;
                _noTimeShownLabel.Visibility = ViewStates.Gone;
            }
            else if (!Element.TimeIsVisible)
            {
                _timePicker.Visibility = ViewStates.Gone;
                _noTimeShownLabel.Visibility = ViewStates.Visible;
            }
        }

        private void UpdateSelectedTimeOption()
        {
            // Compared against the localized option text. "Leaving now" quotes the current clock
            // time; any other option puts its own text, lowercased, into the sentence.
            if (Element.SelectedTimeOption == Strings.TimeSelection_Option_LeavingNow)
            {
                _noTimeShownLabel.Text = $"The available services at {DateTime.Now.ToShortTimeString().ToLower()} on {Element.SelectedDateTime.ToString(Element.DateFormat)} for your journey will be shown.";
            }
            else
            {
                _noTimeShownLabel.Text = $"The {Element.SelectedTimeOption.ToLower()} available services on {Element.SelectedDateTime.ToString(Element.DateFormat)} for your journey will be shown.";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // Set before teardown, so a repeat call returns at once.
            _disposed = true;

            if (disposing)
            {
                if (_timePicker != null)
                {
                    // Each child is detached from its parent and has its handlers removed before
                    // it is disposed and its field cleared.
                    _timePicker.RemoveFromParent();
                    _timePicker.TimeChanged -= TimePicker_TimeChanged;
                    _timePicker.Dispose(); _timePicker = null;
                }

                if (_noTimeShownLabel != null)
                {
                    _noTimeShownLabel.RemoveFromParent();
                    _noTimeShownLabel.Dispose(); _noTimeShownLabel = null;
                }

                if (_earlierButton != null)
                {
                    _earlierButton.RemoveFromParent();
                    _earlierButton.Dispose(); _earlierButton = null;
                }

                if (_dateLabel != null)
                {
                    _dateLabel.RemoveFromParent();
                    _dateLabel.Click -= ShowDateChangeDialog;
                    _dateLabel.Dispose(); _dateLabel = null;
                }

                if (_laterButton != null)
                {
                    _laterButton.RemoveFromParent();
                    _laterButton.Dispose(); _laterButton = null;
                }

                if (_dateScrollerContainer != null)
                {
                    _dateScrollerContainer.RemoveFromParent();
                    _dateScrollerContainer.Click -= ShowDateChangeDialog;
                    _dateScrollerContainer.Dispose(); _dateScrollerContainer = null;
                }

                // The host is emptied and detached here, but it is neither disposed nor cleared.
                if (_host != null)
                {
                    _host.RemoveAllViews();
                    _host.RemoveFromParent();
                }

                // Stops the theme handler from rebuilding views for a renderer that has been torn
                // down.
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, "ThemeChangedMessage");
            }

            base.Dispose(disposing);
        }
    }
}
