/*
 * A one-way WPF value converter that returns a bound value's ToString text, passes null through as
 * null, and throws NotSupportedException on ConvertBack.
 */
using System;
using System.Windows.Data;

namespace J3Main
{
    public class MJStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
