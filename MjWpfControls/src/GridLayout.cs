// MjWpfControls.GridLayout: the text form of a grid's column layout as MjDataGrid keeps it in its
// IConfigManager: "field,visibleIndex,width,visible" per column, joined by '|'. No WPF type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MjWpfControls
{
    public static class GridLayout
    {
        /// <summary>One column's layout, read and written through the caller's accessors.</summary>
        public class Column
        {
            public Column(string fieldName, Func<int> getIndex, Action<int> setIndex, Func<double> getWidth, Action<double> setWidth, Func<bool> getVisible, Action<bool> setVisible)
            {
                FieldName = fieldName;
                GetIndex = getIndex; SetIndex = setIndex;
                GetWidth = getWidth; SetWidth = setWidth;
                GetVisible = getVisible; SetVisible = setVisible;
            }
            public string FieldName { get; }
            internal Func<int> GetIndex; internal Action<int> SetIndex;
            internal Func<double> GetWidth; internal Action<double> SetWidth;
            internal Func<bool> GetVisible; internal Action<bool> SetVisible;
        }

        public static string Write(IEnumerable<Column> columns)
        {
            return string.Join("|", columns.Select(c => string.Join(",", c.FieldName,
                c.GetIndex().ToString(CultureInfo.InvariantCulture),
                c.GetWidth().ToString("R", CultureInfo.InvariantCulture),
                c.GetVisible() ? "1" : "0")));
        }

        /// <summary>
        /// Applies a stored layout; entries of columns that no longer exist, or that cannot be read, are skipped. The index is the one
        /// among the visible columns (-1 hidden): the columns are shown or hidden first, then put at their indexes from the first on.
        /// </summary>
        public static void Apply(string layout, IEnumerable<Column> columns)
        {
            if (string.IsNullOrEmpty(layout))
                return;
            var byField = columns.GroupBy(c => c.FieldName).ToDictionary(g => g.Key, g => g.First());
            var indexes = new List<KeyValuePair<Column, int>>();
            foreach (var entry in layout.Split('|'))
            {
                var f = entry.Split(',');
                Column c;
                int index;
                double width;
                if (f.Length != 4 || !byField.TryGetValue(f[0], out c)
                    || !int.TryParse(f[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out index)
                    || !double.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out width))
                    continue;
                indexes.Add(new KeyValuePair<Column, int>(c, index));
                c.SetWidth(width);
                c.SetVisible(f[3] == "1");
            }
            foreach (var i in indexes.OrderBy(i => i.Value))
                i.Key.SetIndex(i.Value);
        }
    }
}
