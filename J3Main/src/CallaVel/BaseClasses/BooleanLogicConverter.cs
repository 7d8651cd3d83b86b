/*
 * Reduces the values of a WPF MultiBinding to one bool, joined with AND unless the converter
 * parameter is OR.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CallaVel.BaseClasses
{
    public class BooleanLogicConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool, including null, counts as false.
            IEnumerable<bool> bools = values.Select(v => v is bool && (bool)v);

            // parameter로 "AND" 또는 "OR"을 전달받아 논리 연산자 결정
            if ((parameter as string ?? "AND").ToUpper() == "OR")
            {
                // The parameter check ignores case, so "or" also selects OR. OR over an empty
                // values array yields false.
                return bools.Any(v => v == true); // OR 조건
            }
            else
            {
                // A missing or unrecognised parameter falls back to AND, which yields true for an
                // empty values array.
                return bools.All(v => v == true); // AND 조건
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
