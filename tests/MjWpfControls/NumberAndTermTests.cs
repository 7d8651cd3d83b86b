// The number rule of MjNumericBox, the typing rule of MjTextBox and the period rule of MjDateTerm (free of WPF types).
using System;
using System.Globalization;
using System.Threading;
using MjWpfControls;
using Xunit;

namespace Tests.MjWpfControlsTests
{
    public class NumberAndTermTests
    {
        [Theory]
        [InlineData("1,234.5", 2, 0, 10000, 1234.5, "1,234.50")]   // typed with separators
        [InlineData("12.345", 2, 0, 10000, 12.35, "12.35")]        // rounded half away from zero
        [InlineData("-3", 0, 0, 10000, 0, "0")]                    // below Minimum
        [InlineData("99999", 0, 0, 10000, 10000, "10,000")]        // above Maximum
        [InlineData("abc", 1, -5, 5, 0, "0.0")]                    // unreadable text is 0
        public void TypedTextIsBoundedRoundedAndFormatted(string text, int decimals, double min, double max, double value, string shown)
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            // The invariant culture makes "," the group separator and "." the decimal point. The
            // saved culture is restored in finally because the thread outlives the test.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Parse reads the text, and Bound clamps the value to min..max and rounds it to
                // the given decimals. For example, 99999 with max 10000 gives 10000, shown with a
                // group separator.
                double v = NumericFormat.Bound(NumericFormat.Parse(text), min, max, decimals);
                Assert.Equal(value, v);
                Assert.Equal(shown, NumericFormat.Format(v, decimals, null));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Theory]
        [InlineData('-', MjTextBoxInputType.Integer, true, true)]       // a sign only at the start
        [InlineData('-', MjTextBoxInputType.Integer, false, false)]
        [InlineData('-', MjTextBoxInputType.IntOnly, true, false)]
        [InlineData('７', MjTextBoxInputType.Integer, false, false)]     // full-width digit
        [InlineData('가', MjTextBoxInputType.AlphaNumericSign, false, false)]
        [InlineData('#', MjTextBoxInputType.AlphaNumericSign, false, true)]
        public void BoxTakesOnlyItsKindOfCharacters(char ch, MjTextBoxInputType type, bool atStart, bool allowed)
        {
            // '-' is allowed in an Integer box only at the start, and IntOnly refuses it
            // everywhere. Full-width digits and Hangul are refused, while '#' passes
            // AlphaNumericSign.
            Assert.Equal(allowed, TextInputRule.IsAllowed(ch, type, atStart));
        }

        [Theory]
        [InlineData("2024-01-01", "2024-12-31", false)]
        [InlineData("2024-01-01", "2025-01-01", true)]
        [InlineData("2024-03-10", "2024-03-01", false)]
        public void PeriodOverOneYearIsRefused(string from, string to, bool refused)
        {
            // A period one day longer than a year is refused. A period whose end comes before its
            // start is not.
            Assert.Equal(refused, DateTerm.IsMoreThanOneYear(DateTime.Parse(from, CultureInfo.InvariantCulture), DateTime.Parse(to, CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void ThisMonthEndsOnItsLastDay()
        {
            DateTime from, to;
            // The time of day is dropped: from is the first day of the month and to is its last
            // day, both at midnight. In a leap year, February ends on the 29th.
            DateTerm.ThisMonth(new DateTime(2024, 2, 10, 15, 0, 0), out from, out to);
            Assert.Equal(new DateTime(2024, 2, 1), from);
            Assert.Equal(new DateTime(2024, 2, 29), to);
        }
    }
}
