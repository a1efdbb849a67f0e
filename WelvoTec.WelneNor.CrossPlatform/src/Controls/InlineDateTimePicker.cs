/*
 * Holds only bindable settings for an inline date and time picker. Drawing and input belong to the
 * platform renderer, which reads these values.
 */
using System;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Date and time picker shown inline; the platform renderer lets the day move only between
    /// MinimumDate and MaximumDate, and shows a summary of SelectedTimeOption instead of the time
    /// while TimeIsVisible is false.
    /// </summary>
    public class InlineDateTimePicker : View
    {
        /// <summary>
        /// DateTime.Now is read once, when the type's static fields are created, so every picker
        /// without a set value starts from that same moment. Two-way by default, so a choice made
        /// in the picker can flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedDateTimeProperty =
            BindableProperty.Create(nameof(SelectedDateTime), typeof(DateTime), typeof(InlineDateTimePicker), DateTime.Now, BindingMode.TwoWay);

        /// <summary>
        /// The default format shows the short weekday name, the day number without padding and the
        /// short month name.
        /// </summary>
        public static readonly BindableProperty DateFormatProperty =
            BindableProperty.Create(nameof(DateFormat), typeof(string), typeof(InlineDateTimePicker), "ddd d MMM");

        public static readonly BindableProperty TimeIsVisibleProperty =
            BindableProperty.Create(nameof(TimeIsVisible), typeof(bool), typeof(InlineDateTimePicker), true);

        public static readonly BindableProperty SelectedTimeOptionProperty =
            BindableProperty.Create(nameof(SelectedTimeOption), typeof(string), typeof(InlineDateTimePicker), string.Empty);

        public DateTime SelectedDateTime
        {
            get => (DateTime)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        public string DateFormat
        {
            get => (string)GetValue(DateFormatProperty);
            set => SetValue(DateFormatProperty, value);
        }

        public bool TimeIsVisible
        {
            get => (bool)GetValue(TimeIsVisibleProperty);
            set => SetValue(TimeIsVisibleProperty, value);
        }

        public string SelectedTimeOption
        {
            get => (string)GetValue(SelectedTimeOptionProperty);
            set => SetValue(SelectedTimeOptionProperty, value);
        }

        /// <summary>
        /// MinimumDate and MaximumDate are plain properties, not bindable, so they are set in code
        /// rather than bound. Their defaults leave the range open.
        /// </summary>
        public DateTime MinimumDate { get; set; } = DateTime.MinValue;

        public DateTime MaximumDate { get; set; } = DateTime.MaxValue;
    }
}
