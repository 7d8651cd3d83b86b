// MjWpfControls.NumericFormat: the number rule of MjNumericBox (parse typed text, keep it within
// bounds, round to the decimal places, format for display). Plain .NET, no WPF type.
using System;
using System.Globalization;

namespace MjWpfControls
{
    public static class NumericFormat
    {
        /// <summary>Reads typed text ("1,234.5", " -12 ", "") as a number; empty or unreadable text is 0.</summary>
        public static double Parse(string text)
        {
            double value;
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            if (double.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                return value;
            return 0;
        }

        /// <summary>Keeps value within [minimum, maximum] and rounds it (half away from zero) to decimals places.</summary>
        public static double Bound(double value, double minimum, double maximum, int decimals)
        {
            value = Math.Round(value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero);
            return Math.Max(minimum, Math.Min(maximum, value));
        }

        /// <summary>Text shown for value: formatString when given, else thousands separators and exactly decimals places.</summary>
        public static string Format(double value, int decimals, string formatString)
        {
            if (!string.IsNullOrEmpty(formatString))
                return value.ToString(formatString, CultureInfo.CurrentCulture);
            return value.ToString(decimals > 0 ? "#,0." + new string('0', decimals) : "#,0", CultureInfo.CurrentCulture);
        }

        /// <summary>Whether ch may be typed into a numeric box holding decimals places.</summary>
        public static bool IsAllowedChar(char ch, int decimals)
        {
            return char.IsDigit(ch) || ch == '-' || ch == ',' || (decimals > 0 && ch == '.');
        }
    }
}
