/*
 * Joins exactly two bound string values with a single space into one display string for
 * multi-value bindings; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace J3Main.BaseClasses
{

    public class FullNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two values are required, and both must be strings; a null element fails the
            // is-string test, so the result is null.
            if (values.Length != 2 || !(values[0] is string) || !(values[1] is string)) return null;
            return String.Format("{0} {1}", values[0], values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
