using System;
using System.Globalization;
using System.Windows.Data;

namespace J3Main.WPF.Converter
{
    /// <summary>
    /// Shows a number divided by 100 (MakeOrdBelnenorResultFrameManageUC: the door-frame thickness column's
    /// progress-bar text, stored in hundredths). Non-numbers pass through; ConvertBack multiplies by 100.
    /// </summary>
    public class Divider100Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d;
            if (value == null || !double.TryParse(System.Convert.ToString(value, culture), NumberStyles.Any, culture, out d))
                return value;
            return (d / 100).ToString("#,##0.##", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d;
            if (value == null || !double.TryParse(System.Convert.ToString(value, culture), NumberStyles.Any, culture, out d))
                return value;
            return d * 100;
        }
    }
}
