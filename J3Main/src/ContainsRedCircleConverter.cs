/*
 * Binding converter returning true only for a string containing the red circle emoji; null or
 * non-string values give false, and converting back is unsupported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace J3Main
{
    public class ContainsRedCircleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            return str != null && str.Contains("🔴");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
