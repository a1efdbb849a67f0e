using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace WelvoTec.WelneNor.Droid.Renderers
{
    /// <summary>
    /// Date dialog opened on the selected day, limited to the minimum and maximum dates, that hands
    /// the picked day to its callback.
    /// </summary>
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public const string TAG = "X:" + nameof(DatePickerFragment);

        private DateTime _selectedDate;
        private DateTime _minimumDate;
        private DateTime _maximumDate;
        private Action<DateTime> _dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(DateTime selectedDate, DateTime minimumDate, DateTime maximumDate, Action<DateTime> onDateSelected)
        {
            return new DatePickerFragment
            {
                _selectedDate = selectedDate,
                _minimumDate = minimumDate,
                _maximumDate = maximumDate,
                _dateSelectedHandler = onDateSelected
            };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Android counts months from 0.
            var dialog = new DatePickerDialog(Activity, this, _selectedDate.Year, _selectedDate.Month - 1, _selectedDate.Day);
            // The picker's limits are milliseconds since 1970.
            dialog.DatePicker.MinDate = new DateTimeOffset(_minimumDate.Date).ToUnixTimeMilliseconds();
            dialog.DatePicker.MaxDate = new DateTimeOffset(_maximumDate.Date).ToUnixTimeMilliseconds();
            return dialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            _dateSelectedHandler(new DateTime(year, monthOfYear + 1, dayOfMonth));
        }
    }
}
