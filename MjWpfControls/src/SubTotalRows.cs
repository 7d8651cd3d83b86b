// MjWpfControls.SubTotalRows: the subtotal and total rows that MjDataGrid adds to a DataTable. The
// isSubTotal column tells the rows apart: 0 data, 1 subtotal, 2 total (it is added when missing).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace MjWpfControls
{
    public static class SubTotalRows
    {
        public const string Field = "isSubTotal";

        public static int Kind(DataRow row)
        {
            int kind;
            return row.Table.Columns.Contains(Field) && int.TryParse(Convert.ToString(row[Field], CultureInfo.InvariantCulture), out kind) ? kind : 0;
        }

        /// <summary>
        /// After each run of data rows with the same values in groupFields (and after the finer
        /// subtotals that close the run) adds a subtotal row with the sums of sumFields over the run
        /// and text in textField, followed by the run's group values when addGroupText.
        /// </summary>
        public static void AddSubTotals(DataTable table, string[] groupFields, string[] sumFields, string text, string textField, bool addGroupText)
        {
            EnsureField(table);
            var inserts = new List<KeyValuePair<int, DataRow>>();
            var run = new List<DataRow>();
            object[] runKey = null;
            int end = table.Rows.Count;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                if (row.RowState == DataRowState.Deleted)
                    continue;
                int kind = Kind(row);
                if (kind == 2 && run.Count > 0)
                {
                    end = i;
                    break;
                }
                if (kind != 0)
                    continue;
                object[] key = groupFields.Select(f => row[f]).ToArray();
                if (run.Count > 0 && !key.SequenceEqual(runKey))
                {
                    inserts.Add(new KeyValuePair<int, DataRow>(i, NewSumRow(table, run, sumFields, 1, addGroupText ? text + " " + string.Join(" ", runKey) : text, textField)));
                    run.Clear();
                }
                run.Add(row);
                runKey = key;
            }
            if (run.Count > 0)
                inserts.Add(new KeyValuePair<int, DataRow>(end, NewSumRow(table, run, sumFields, 1, addGroupText ? text + " " + string.Join(" ", runKey) : text, textField)));
            for (int i = inserts.Count - 1; i >= 0; i--)
                table.Rows.InsertAt(inserts[i].Value, inserts[i].Key);
        }

        /// <summary>Adds at the end a total row with the sums of sumFields over all data rows and text in textField.</summary>
        public static void AddTotal(DataTable table, string[] sumFields, string text, string textField)
        {
            EnsureField(table);
            var data = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Kind(r) == 0).ToList();
            table.Rows.Add(NewSumRow(table, data, sumFields, 2, text, textField));
        }

        static void EnsureField(DataTable table)
        {
            if (!table.Columns.Contains(Field))
                table.Columns.Add(new DataColumn(Field, typeof(int)) { DefaultValue = 0 });
        }

        static DataRow NewSumRow(DataTable table, List<DataRow> rows, string[] sumFields, int kind, string text, string textField)
        {
            DataRow sumRow = table.NewRow();
            Set(sumRow, Field, kind);
            foreach (string field in sumFields ?? new string[0])
                if (table.Columns.Contains(field))
                    Set(sumRow, field, rows.Sum(r => Number(r[field])));
            if (!string.IsNullOrEmpty(textField) && table.Columns.Contains(textField) && table.Columns[textField].DataType == typeof(string))
                sumRow[textField] = text;
            return sumRow;
        }

        static void Set(DataRow row, string field, object value)
        {
            DataColumn column = row.Table.Columns[field];
            if (!string.IsNullOrEmpty(column.Expression))
                return;
            try
            {
                row[field] = Convert.ChangeType(value, column.DataType, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                // A column that cannot hold a number (a date, a flag) stays empty in the sum row.
            }
        }

        internal static decimal Number(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0;
            decimal d;
            if (value is string)
                return decimal.TryParse((string)value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is OverflowException)
            {
                return 0;
            }
        }
    }
}
