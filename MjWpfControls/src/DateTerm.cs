// MjWpfControls.DateTerm: the period rules of MjDateTerm (today, this month, this year, and the
// one-year limit of a query period). Plain .NET, no WPF type.
using System;

namespace MjWpfControls
{
    public static class DateTerm
    {
        public static void Today(DateTime now, out DateTime from, out DateTime to)
        {
            from = to = now.Date;
        }

        /// <summary>The whole month of now: the 1st to its last day.</summary>
        public static void ThisMonth(DateTime now, out DateTime from, out DateTime to)
        {
            from = new DateTime(now.Year, now.Month, 1);
            to = from.AddMonths(1).AddDays(-1);
        }

        /// <summary>The 1st of now's month to now's day.</summary>
        public static void ThisMonthToday(DateTime now, out DateTime from, out DateTime to)
        {
            from = new DateTime(now.Year, now.Month, 1);
            to = now.Date;
        }

        /// <summary>January 1st to December 31st of now's year.</summary>
        public static void ThisYear(DateTime now, out DateTime from, out DateTime to)
        {
            from = new DateTime(now.Year, 1, 1);
            to = new DateTime(now.Year, 12, 31);
        }

        /// <summary>Whether the days from..to (both counted) span more than one year.</summary>
        public static bool IsMoreThanOneYear(DateTime from, DateTime to)
        {
            return to.Date >= from.Date.AddYears(1);
        }
    }
}
