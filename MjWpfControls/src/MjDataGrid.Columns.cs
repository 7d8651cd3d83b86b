// MjDataGrid: column kinds (number, percent, hidden), the members of combo columns over code/name
// tables, and the total/group summaries, looked up by field name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        GridColumn ColumnOf(string fieldName)
        {
            var column = Columns.GetColumnByFieldName(fieldName);
            if (column == null)
                throw new ArgumentException("MjDataGrid " + GridName + ": no column with field '" + fieldName + "'", "fieldName");
            return column;
        }

        /// <summary>Number pattern with decimals places, thousands separators when asked.</summary>
        static string NumberPattern(int decimals, bool thousandSeparator)
        {
            return (thousandSeparator ? "#,0" : "0") + (decimals > 0 ? "." + new string('0', decimals) : string.Empty);
        }

        /// <summary>
        /// Makes a right-aligned number column with decimalCount places; hideZero leaves zero cells blank; addTotalSummary also sums it in the
        /// total row. It formats only: allowEditing opens the column unless it is locked already, and readOnly locks it; otherwise its editing
        /// stays as the style, the view and the column's own AllowEditing give it.
        /// </summary>
        public void SetColumnTypeNumber(string fieldName, int decimalCount = 0, bool allowEditing = false, bool hideZero = false, bool thousandSeparator = true, bool addTotalSummary = false, bool readOnly = false)
        {
            var column = ColumnOf(fieldName);
            string pattern = NumberPattern(decimalCount, thousandSeparator);
            column.EditSettings = new TextEditSettings
            {
                MaskType = MaskType.Numeric,
                Mask = pattern,
                DisplayFormat = hideZero ? pattern + ";-" + pattern + ";''" : pattern,
                HorizontalContentAlignment = EditSettingsHorizontalAlignment.Right,
            };
            SetColumnEditing(column, allowEditing, readOnly);
            if (addTotalSummary)
                AddTotalSummary(fieldName, decimalCount);
        }

        /// <summary>Makes a right-aligned percent column: the value followed by '%', with decimalCount places (allowEditing opens it, as in SetColumnTypeNumber).</summary>
        public void SetColumnTypePercent(string fieldName, int decimalCount = 2, bool allowEditing = false)
        {
            var column = ColumnOf(fieldName);
            string pattern = NumberPattern(decimalCount, true);
            column.EditSettings = new TextEditSettings
            {
                MaskType = MaskType.Numeric,
                Mask = pattern,
                DisplayFormat = pattern + "'%'",
                HorizontalContentAlignment = EditSettingsHorizontalAlignment.Right,
            };
            SetColumnEditing(column, allowEditing, false);
        }

        static void SetColumnEditing(GridColumn column, bool allowEditing, bool readOnly)
        {
            if (readOnly)
                column.AllowEditing = DefaultBoolean.False;
            else if (allowEditing && column.AllowEditing != DefaultBoolean.False)
                column.AllowEditing = DefaultBoolean.True;
        }

        /// <summary>
        /// Combo columns over code/name tables (GMod.GetCodeDictionary, EmployeesTable.GetGridComboBoxItems): where a column names no
        /// DisplayMember/ValueMember, or names no column of its DataTable items, the items' code is the value and their name shows.
        /// Members naming real columns, and items that are no table (KeyValuePairs), stay as they are; items set later are heard too.
        /// </summary>
        void SetCodeNameMembers()
        {
            foreach (var settings in Columns.Select(c => c.EditSettings).OfType<LookUpEditSettingsBase>())
            {
                settings.ItemsSourceChanged -= SetCodeNameMembers;
                settings.ItemsSourceChanged += SetCodeNameMembers;
                SetCodeNameMembers(settings);
            }
        }

        static void SetCodeNameMembers(LookUpEditSettingsBase settings)
        {
            var table = settings.ItemsSource as System.Data.DataTable ?? (settings.ItemsSource as System.Data.DataView)?.Table;
            if (table == null || !table.Columns.Contains("code") || !table.Columns.Contains("name"))
                return;
            if (string.IsNullOrEmpty(settings.DisplayMember) || !table.Columns.Contains(settings.DisplayMember))
                settings.DisplayMember = "name";
            if (string.IsNullOrEmpty(settings.ValueMember) || !table.Columns.Contains(settings.ValueMember))
                settings.ValueMember = "code";
        }

        /// <summary>Hides (or shows again) a column; a hidden column is also kept out of the column chooser.</summary>
        public void SetColumnHidden(string fieldName, bool hidden = true)
        {
            var column = ColumnOf(fieldName);
            column.Visible = !hidden;
            column.ShowInColumnChooser = !hidden;
        }

        /// <summary>Adds a total-row summary of the field (once per field and kind; none for a SetNoneCalcFieldName field) and shows the total row.</summary>
        public void AddTotalSummary(string fieldName, int decimalCount = 0, SummaryItemType summaryType = SummaryItemType.Sum)
        {
            if (m_noneCalcFields.Contains(fieldName))
                return;
            if (!TotalSummary.Any(s => s.FieldName == fieldName && s.SummaryType == summaryType))
                TotalSummary.Add(new GridSummaryItem { FieldName = fieldName, SummaryType = summaryType, DisplayFormat = SummaryFormat(summaryType, decimalCount) });
            View.ShowTotalSummary = true;
        }

        readonly Dictionary<string, Tuple<string, string, bool>> m_ratioSummaries = new Dictionary<string, Tuple<string, string, bool>>();

        /// <summary>
        /// As AddTotalSummary; bRemoveExistsSummary first drops the field's other total summaries. A
        /// Custom summary given param { numerator, denominator, ... } shows sum(numerator) /
        /// sum(denominator) over the rows, times 100 when percent (0 when the denominator sums to 0).
        /// </summary>
        public void AddTotalSummary(string fieldName, int decimalCount, SummaryItemType summaryType, bool bRemoveExistsSummary, string[] param = null, bool percent = false)
        {
            if (bRemoveExistsSummary)
                foreach (var item in TotalSummary.Where(s => s.FieldName == fieldName).ToList())
                    TotalSummary.Remove(item);
            if (summaryType == SummaryItemType.Custom && param != null && param.Length >= 2)
            {
                if (m_ratioSummaries.Count == 0)
                    CustomSummary += RatioSummary;
                m_ratioSummaries[fieldName] = Tuple.Create(param[0], param[1], percent);
            }
            AddTotalSummary(fieldName, decimalCount, summaryType);
        }

        void RatioSummary(object sender, CustomSummaryEventArgs e)
        {
            var item = e.Item as GridSummaryItem;
            Tuple<string, string, bool> ratio;
            if (item == null || e.SummaryProcess != CustomSummaryProcess.Finalize || !m_ratioSummaries.TryGetValue(item.FieldName, out ratio))
                return;
            decimal numerator = 0, denominator = 0;
            for (int h = 0; h < VisibleRowCount; h++)
            {
                numerator += SubTotalRows.Number(GetCellValue(h, ratio.Item1));
                denominator += SubTotalRows.Number(GetCellValue(h, ratio.Item2));
            }
            e.TotalValue = denominator == 0 ? 0m : numerator / denominator * (ratio.Item3 ? 100 : 1);
        }

        /// <summary>Adds a group summary of the field, in the group row or, with inGroupFooter, under its column in the group footer.</summary>
        public void AddGroupSummary(string fieldName, int decimalCount = 0, bool inGroupFooter = false, SummaryItemType summaryType = SummaryItemType.Sum)
        {
            if (GroupSummary.Any(s => s.FieldName == fieldName && s.SummaryType == summaryType))
                return;
            GroupSummary.Add(new GridSummaryItem
            {
                FieldName = fieldName,
                SummaryType = summaryType,
                DisplayFormat = SummaryFormat(summaryType, decimalCount),
                ShowInColumn = inGroupFooter ? fieldName : null,
            });
        }

        static string SummaryFormat(SummaryItemType summaryType, int decimalCount)
        {
            return "{0:" + (summaryType == SummaryItemType.Count ? "#,0" : NumberPattern(decimalCount, true)) + "}";
        }
    }
}
