/*
 * Adds DateTime helpers: rounding to minute steps, culture-formatted time and date strings, and
 * shifting between UTC and a fixed offset of ten hours.
 */
using System;
using System.Globalization;

namespace System
{
    public static class DateTimeExtensions
    {

        public static DateTime RoundToNearestMinutes(this DateTime input, DateTimeRoundingDirection direction = DateTimeRoundingDirection.Down,int minutes = 15)
        {

            switch (direction)
            {
                case DateTimeRoundingDirection.Up:
                    // Seconds are dropped first, then the time moves up to the next multiple;
                    // 10:07:30 with 15 gives 10:15, while 10:15:40 stays 10:15. A minutes value of
                    // 0 throws DivideByZeroException.
                    return new DateTime(input.Year, input.Month, input.Day, input.Hour, input.Minute, 0).AddMinutes(
                        input.Minute %    minutes == 0 ? 0 : (minutes - input.Minute % minutes));

                default:
                    // Down subtracts the remainder, so 10:07:30 gives 10:00; the result has
                    // Unspecified kind.
                    return new DateTime(input.Year, input.Month, input.Day, input.Hour, input.Minute, 0).AddMinutes(
                    - input.Minute % minutes);
            }


        }

        public static string ToShortTimeString(this DateTime input)
        {
            // "t" is the current culture's short time pattern.
            return input.ToString("t", DateTimeFormatInfo.CurrentInfo);
        }

        public static string ToLongDateString(this DateTime input)
        {
            return input.ToString("D", DateTimeFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Uses a fixed ten-hour shift with no daylight saving, and marks the result as UTC.
        /// </summary>
        public static DateTime FromQldToUtcTime(this DateTime qld) => DateTime.SpecifyKind(qld.AddHours(-10), DateTimeKind.Utc);
        public static DateTime FromUtcToQldTime(this DateTime utc) => DateTime.SpecifyKind(utc.AddHours(10), DateTimeKind.Local);
    }
}
