/*
 * One DateTime extension giving Unix seconds; a Local or Unspecified value is read as local time.
 */
using System;

namespace WelvoTec.WelneNor.Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
        }
    }
}
