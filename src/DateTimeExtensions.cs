using System;

namespace CyneRen
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The start (midnight) of the given weekday on or before the date: for a Thursday and
        /// Tuesday, the Tuesday two days before; for a Tuesday and Tuesday, that same day.
        /// </summary>
        public static DateTime PreviousDayOfWeek(this DateTime date, DayOfWeek dayOfWeek)
        {
            int daysBack = ((int)date.DayOfWeek - (int)dayOfWeek + 7) % 7;
            return date.Date.AddDays(-daysBack);
        }
    }
}
